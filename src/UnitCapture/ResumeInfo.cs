/*
 * Records a capture attempt's progress: finished rings and nodes, the alerts raised, and the log
 * file, output folder and timestamps in use. Queue keeps one of these for its front item and
 * clears it when that item leaves the front. The Add methods stamp each new alert with the current
 * time, append it to Alerts and return it, so callers can log it as well. The copy constructor
 * deep-copies all three lists and keeps AttemptID and ResumeCount.
 */
using System;
using System.Collections.Generic;

namespace VALREVEX.UnitCapture
{
    [System.Xml.Serialization.XmlRoot("ResumeInfo")]
    public class ResumeInfo
    {
        /// <summary>
        /// Each new instance gets a fresh AttemptID, empty lists and a ResumeCount of zero. Only
        /// log_file is required; the other strings default to empty.
        /// </summary>
        public ResumeInfo(string log_file, string base_output_folder = "", string time_stamp = "", string sanitized_time_stamp = "")
        {
            RingsComplete = new List<RingPath>();
            NodesComplete = new List<NodePath>();
            Alerts = new List<ProcessAlert>();
            LogFilename = log_file;
            TimeStamp = time_stamp;
            SanitizedTimeStamp = sanitized_time_stamp;
            BaseOutputFolder = base_output_folder;
            ResumeCount = 0;
            AttemptID = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Each list item is rebuilt through its own copy constructor, so the copy shares no list
        /// or element with the source. AttemptID is kept, so the copy stands for the same attempt.
        /// A source whose lists are null makes the loops throw.
        /// </summary>
        public ResumeInfo(ResumeInfo resume_info)
        {
            if (resume_info == null)
                throw new System.ArgumentNullException("Null resume info");

            RingsComplete = new List<RingPath>();
            foreach (RingPath rp in resume_info.RingsComplete)
                RingsComplete.Add(new RingPath(rp));

            NodesComplete = new List<NodePath>();
            foreach (NodePath np in resume_info.NodesComplete)
                NodesComplete.Add(new NodePath(np));

            Alerts = new List<ProcessAlert>();
            foreach (ProcessAlert a in resume_info.Alerts)
                Alerts.Add(new ProcessAlert(a));

            LogFilename = resume_info.LogFilename;
            TimeStamp = resume_info.TimeStamp;
            SanitizedTimeStamp = resume_info.SanitizedTimeStamp;
            BaseOutputFolder = resume_info.BaseOutputFolder;
            ResumeCount = resume_info.ResumeCount;
            AttemptID = resume_info.AttemptID;
        }

        /// <summary>
        /// Copies the caller's path before storing it, so the caller may go on changing its
        /// NodePath.
        /// </summary>
        public ProcessAlert AddWarning(string text, NodePath path)
        {
            ProcessAlert a = new ProcessAlert(new NodePath(path), text, DateTime.Now, ProcessAlert.ErrorType.Warning);
            Alerts.Add(a);
            return a;
        }

        /// <summary>
        /// Builds the path from loose parts; the defaults give an alert with no location in its
        /// message.
        /// </summary>
        public ProcessAlert AddWarning(string text, string network = "", int ring = 0, int node = 0)
        {
            ProcessAlert a = new ProcessAlert(new NodePath(network, ring, node), text, DateTime.Now, ProcessAlert.ErrorType.Warning);
            Alerts.Add(a);
            return a;
        }

        /// <summary>
        /// Works the same as AddWarning, but marks the alert as an Error.
        /// </summary>
        public ProcessAlert AddError(string text, string network = "", int ring = 0, int node = 0)
        {
            ProcessAlert a = new ProcessAlert(new NodePath(network, ring, node), text, DateTime.Now, ProcessAlert.ErrorType.Error);
            Alerts.Add(a);
            return a;
        }

        public ProcessAlert AddError(string text, NodePath path)
        {
            ProcessAlert a = new ProcessAlert(new NodePath(path), text, DateTime.Now, ProcessAlert.ErrorType.Error);
            Alerts.Add(a);
            return a;
        }

        /// <summary>
        /// Leaves every list and string null and ResumeCount at zero.
        /// </summary>
        private ResumeInfo() { }

        [System.Xml.Serialization.XmlArray]
        public List<RingPath> RingsComplete;

        [System.Xml.Serialization.XmlArray]
        public List<NodePath> NodesComplete;

        [System.Xml.Serialization.XmlArray]
        public List<ProcessAlert> Alerts;

        [System.Xml.Serialization.XmlAttribute]
        public string LogFilename;

        [System.Xml.Serialization.XmlAttribute]
        public string TimeStamp;

        [System.Xml.Serialization.XmlAttribute]
        public string SanitizedTimeStamp;

        [System.Xml.Serialization.XmlAttribute]
        public string BaseOutputFolder;

        [System.Xml.Serialization.XmlAttribute]
        public int ResumeCount;

        [System.Xml.Serialization.XmlAttribute]
        public string AttemptID;
    }
}
