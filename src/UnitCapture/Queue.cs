using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Linq;

namespace VALREVEX.UnitCapture
{
    /// <summary>
    /// The saved work queue. The front item is the one running or being resumed, and ResumeInfo
    /// belongs to it.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("Queue")]
    public class Queue 
    {
        public Queue()
        {
            ResumeInfo = new ResumeInfo("", "", "", "");
            CaptureQueue = new List<Definition>();
            CurrentState = State.Stopped;
        }

        public static string GetQueueFilename()
        {
            // Kept under the roaming AppData folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Vendor", "VistaNET", "UnitCaptureQueue.xml");
        }

        public static Queue Load()
        {
            Queue s = null;
            FileStream f = null;
            try
            {
                XmlSerializer reader = new XmlSerializer(typeof(Queue));
                // A missing file throws here and ends up as a null result, the same as a file that
                // cannot be read.
                f = new FileStream(GetQueueFilename(), FileMode.Open);
                s = (Queue)reader.Deserialize(f);
            }
            catch (Exception)
            {
                s = null;
            }
            finally
            {
                if (f != null) f.Close();
            }

            return s;
        }

        /// <summary>
        /// Failures are ignored, so the saved queue may be older than the queue in memory.
        /// </summary>
        public static void Save(Queue sf)
        {
            try
            {
                string filename = GetQueueFilename();
                XmlSerializer writer = new XmlSerializer(typeof(Queue));

                // Create directory if it doesn't exist
                FileInfo fi = new FileInfo(filename);
                fi.Directory.Create();

                // Save configuration
                using (StreamWriter f = new StreamWriter(filename))
                    writer.Serialize(f, sf);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the top queue item from the queue
        /// </summary>
        public void AdvanceQueue()
        {
            if (CaptureQueue == null) CaptureQueue = new List<Definition>();
            // The resume data belonged to the item being removed.
            ResumeInfo = null;
            if (CaptureQueue.Count > 0)
                CaptureQueue.RemoveAt(0);

        }

        public void AddCapture(Definition capture)
        {
            if (capture == null) throw new ArgumentNullException("Null capture");
            if (CaptureQueue == null) CaptureQueue = new List<Definition>();

            // only add new item. (Don't overwrite previous item - previous item will be edited in the manager.)
            if (!CaptureQueue.Any(d => d.ID == capture.ID))
                CaptureQueue.Add(new Definition(capture));

            //remove dupes
            CaptureQueue = CaptureQueue.Distinct(new DefinitionIDComparer()).ToList();
        }

        public void MoveUp(string ID)
        {
            if (CaptureQueue == null) CaptureQueue = new List<Definition>();
            if (CaptureQueue.Count <= 1) return;
            // If the ID is not found, this gives -1, which no branch below swaps.
            int idx = CaptureQueue.FindIndex(c => c.ID == ID);
            bool swap = false;
            if (idx > 1) swap = true; //non top item not stopped - allow swap into found running or not
            
            //running or not - front of queue. resume doesnt matter
            if (idx == 1 && CurrentState == State.Stopped)
            {
                swap = true; //allow swap
                ResumeInfo = null; //stop resume
            }

            if (swap)
            {
                Definition c = CaptureQueue[idx - 1];
                CaptureQueue[idx - 1] = CaptureQueue[idx];
                CaptureQueue[idx] = c;
            }
        }

        public void MoveDown(string ID)
        {
            if (CaptureQueue == null) CaptureQueue = new List<Definition>();
            if (CaptureQueue.Count <= 1) return;
            int idx = CaptureQueue.FindIndex(c => c.ID == ID);
            bool swap = false;
            // Moves an item other than the front one, as long as it is not already last.
            if (idx > 0 && idx <= CaptureQueue.Count - 2) swap = true; //non top item not stopped - allow swap into found running or not
            //running or not - front of queue. resume doesnt matter
            if (idx == 0 && CurrentState == State.Stopped)
            {
                swap = true; //allow swap
                ResumeInfo = null; //stop resume
            }
            if (swap)
            {
                Definition c = CaptureQueue[idx + 1];
                CaptureQueue[idx + 1] = CaptureQueue[idx];
                CaptureQueue[idx] = c;
            }
        }

        public void RemoveCapture(string ID)
        {
            if (CaptureQueue == null) CaptureQueue = new List<Definition>();
            bool do_remove = false;
            if (CaptureQueue.Count > 0)
            {
                //remove item if its not the current running item
                if(CaptureQueue[0].ID != ID || CurrentState == State.Stopped)
                    do_remove = true;
            }
            if(do_remove)
            {
                // The resume data belongs to the front item, so it goes with it.
                if (CaptureQueue[0].ID == ID) ResumeInfo = null;
                CaptureQueue.RemoveAll(c => c.ID == ID);
            }
        }

        /// <summary>
        /// Check to see if a Capture is Queued by checking its ID
        /// </summary>
        public bool IsQueued(string captureID)
        {
            // Throws if CaptureQueue is null. Load and the constructor both give it a list.
            if (captureID == null) throw new ArgumentNullException("Null captureID");
            return CaptureQueue.Any(c => c.ID == captureID);
        }

        /// <summary>
        /// Check to see if a Capture is Queued by checking its ID
        /// </summary>
        public bool IsQueued(Definition capture)
        {
            return IsQueued(capture.ID);
        }
        
        public bool IsAnyQueued()
        {
            return CaptureQueue.Count > 0;
        }

        /// <summary>
        /// The Order values fix the element order, so CaptureQueue is read before CurrentState and
        /// the setter's check sees the loaded list.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Order = 1)]
        public ResumeInfo ResumeInfo;

        [System.Xml.Serialization.XmlElement(Order = 3)]
        public State CurrentState 
        { 
            get
            {
                return m_CurrentState;
            }
            set 
            {
                //make sure state is stopped when no items are queued
                if (CaptureQueue.Count < 1) m_CurrentState = State.Stopped;
                else m_CurrentState = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnore]
        private State m_CurrentState;

        [System.Xml.Serialization.XmlArray(Order = 2)]
        public List<Definition> CaptureQueue;

        public enum State
        {
            Stopped = 0,
            Paused,
            Running
        }
    }

}
