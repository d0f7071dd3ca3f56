/*
 * Describes a lock on one study: study and user ids, hard-lock flag, lock time, who locked it,
 * lock type, transcription user and status, and user name.
 */
using System;
using System.Windows.Forms;

namespace VALDATOR.ExaTrans.WinApp
{
    public class StudyLockResponse
    {
        public long study_id { get; set; }
        public long user_id { get; set; }
        public bool hard_lock { get; set; }
        public DateTime locked_dt { get; set; }
        public String locked_by { get; set; }
        public String lock_type { get; set; }
        public String transcription_user { get; set; }
        public String transcription_status { get; set; }
        public String user_name { get; set; }
    }
}
