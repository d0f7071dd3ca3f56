/*
 * Supplies report templates as raw bytes keyed by template id, reading a per-server disk cache
 * first and otherwise fetching from the server. GetTemplateFromServer posts a GET_TEMPLATE_XML
 * command through RemoteCall.Send, decodes the base64 in TxTemplate/TxTemplate-binary and writes
 * it to the cache, so later GetReportTemplate calls for that id are served from disk.
 * ReportTemplate is a separate holder for header, footer and signature text.
 */
using Microsoft.Extensions.Logging;
using System;
using VALDATOR.ExaTrans.WinApp.Common;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace VALDATOR.ExaTrans.WinApp
{
    public class ReportTemplate
    {
        private string pageHeader;
        private string pageFooter;
        private string signatureText;

        public string SignatureText { get => signatureText; set => signatureText = value; }
        public string PageFooter { get => pageFooter; set => pageFooter = value; }
        public string PageHeader { get => pageHeader; set => pageHeader = value; }
    }

    public class ReportTemplateHandler
    {
        public string Url { get; set; }
        private readonly ILogger logger = Program.Logger;
        private readonly string cachepath = "c:\\opal\\cache\\templates\\";
        private string postData = "";

        public ReportTemplateHandler(string url, string server)
        {
            Url = url;
            // Each instance caches under its own server folder: server "srv1" and id "12" give
            // c:\opal\cache\templates\srv1\12.txd.
            cachepath += server + "\\" ;
        }

        public byte[] GetReportTemplate(string templateId)
        {
            try
            {
                var cacheFile = cachepath + templateId + ".txd";
                // A cached file is returned as is and never refreshed here; null comes back on an
                // error or when the server sends no template.
                return File.Exists(cacheFile) ? File.ReadAllBytes(cacheFile) : GetTemplateFromServer(templateId);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to get report template");
                return null;
            }
        }

        private void SaveReportTemplate(byte[] templateBytes, string templateId)
        {
            try
            {
                if (!Directory.Exists(cachepath))
                {
                    Directory.CreateDirectory(cachepath);
                }

                File.WriteAllBytes(cachepath + templateId + ".txd", templateBytes);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to save report template");
            }
        }

        /// <summary>
        /// Forces a fresh download, overwriting the cache, for every item in the combo box. Items
        /// must be TemplateListItem. GetTemplateFromServer logs its own errors, so only errors
        /// outside it, such as a failed cast, reach the rethrow.
        /// </summary>
        public void SaveAllReportTemplates(ComboBox cmbFacility)
        {
            try
            {
                foreach (var item in cmbFacility.Items)
                {
                    var templateId = ((TemplateListItem)item).Id;
                    GetTemplateFromServer(templateId);
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to save all report templates");
                throw;
            }
        }

        public byte[] GetTemplateFromServer(string templateId)
        {
            byte[] templateBytes = null;
            try
            {
                postData = "CMD=GET_TEMPLATE_XML&FACILITY_ID=" + templateId;

                string resp = RemoteCall.Send(Url, postData, "POST", string.Empty, string.Empty);

                // After the message, parsing still runs; a reply that is not XML makes LoadXml
                // throw, which is logged and yields null.
                if (resp.Contains("DoLogin()"))
                {
                    MessageBox.Show(Form.ActiveForm, "Session Expired. Please re-login.");
                }

                XmlDocument xmlBase64 = new XmlDocument();
                xmlBase64.LoadXml(resp);

                if (xmlBase64.SelectSingleNode("TxTemplate/TxTemplate-binary") != null)
                {
                    string base64String = xmlBase64.SelectSingleNode("TxTemplate/TxTemplate-binary")?.InnerText;
                    if (!string.IsNullOrEmpty(base64String))
                    {
                        templateBytes = Convert.FromBase64String(base64String);
                        // A failed cache write is logged inside SaveReportTemplate, and the
                        // decoded bytes are still returned.
                        SaveReportTemplate(templateBytes, templateId);
                    }
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "Unable to get template from server");
            }

            return templateBytes;
        }
    }
}
