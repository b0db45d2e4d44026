// Plain stand-in for another vendor's clinical decision support client (a DLL loaded by config): logs each page switch it is asked for.
using CNISClient.CDSS.CDSSInterface.Device;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace CNISClient.StubDevices
{
    /// <summary>
    /// Clinical decision support client that only logs (Info) the page, patient and records it is switched to.
    /// CDSSDevice.initParam: any text, kept and logged.
    /// </summary>
    public class StubCDSSDevice : CDSSDevice
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(StubCDSSDevice));

        private string initParam;

        /// <summary>
        /// Keeps the param
        /// </summary>
        public void Init(string initParam)
        {
            this.initParam = initParam;
            log.InfoFormat("CDSS stand-in started, initParam={0}", initParam);
        }

        /// <summary>
        /// Logs the page, the patient (name and id where given, and the whole JSON) and the records
        /// </summary>
        public void SwitchCDSSPage(string pageSource, string recordType, string recordAction, JObject patientInfo, JObject userInfo, JArray recordData)
        {
            log.InfoFormat("CDSS page switched to {0}: patient {1} / {2} {3}, user {4}; {5} {6}, {7} record(s): {8}",
                pageSource,
                Field(patientInfo, "patientName", "patName", "name"),
                Field(patientInfo, "patientId", "patId", "id", "inpNo"),
                Json(patientInfo),
                Json(userInfo),
                recordType,
                recordAction,
                recordData == null ? 0 : recordData.Count,
                Json(recordData));
        }

        /// <summary>
        /// Nothing to free
        /// </summary>
        public void Close()
        {
            log.InfoFormat("CDSS stand-in closed, initParam={0}", initParam);
        }

        /// <summary>
        /// The first of the named fields present in info, else "-"
        /// </summary>
        private static string Field(JObject info, params string[] names)
        {
            foreach (string name in names)
            {
                JToken value = info?.GetValue(name, StringComparison.OrdinalIgnoreCase);
                if (value != null && value.Type != JTokenType.Null)
                {
                    return value.ToString(Formatting.None).Trim('"');
                }
            }
            return "-";
        }

        private static string Json(JToken token)
        {
            return token == null ? "null" : token.ToString(Formatting.None);
        }
    }
}
