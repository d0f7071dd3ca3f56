/*
 * Holds one study record: numeric ids for the study, order, patient, referring physician, facility
 * and company, and patient and study details as text, with birth_date unparsed. It also holds a
 * stat level, the list of its transcriptions and its merge fields. StudyRoot carries it as
 * response.
 */
using System;
using VALDATOR.ExaTrans.WinApp.Common;
using System.Collections.Generic;

namespace VALDATOR.ExaTrans.WinApp
{
    public class Study
    {
        public long study_id { get; set; }
        public long order_id { get; set; }
        public long patient_id { get; set; }
        public String study_status { get; set; }
        public String last_name { get; set; }
        public String first_name { get; set; }
        public String middle_name { get; set; }
        public String birth_date { get; set; }
        public String gender { get; set; }
        public String accession_no { get; set; }
        public int referring_physician_id { get; set; }
        public String study_description { get; set; }
        public String body_part { get; set; }
        public int stat_level { get; set; }
        public String modality { get; set; }
        public int facility_id { get; set; }
        public int company_id { get; set; }
        public List<Trans> transcription { get; set; }
        public MergeFields merge_fields { get; set; }
    }
}
