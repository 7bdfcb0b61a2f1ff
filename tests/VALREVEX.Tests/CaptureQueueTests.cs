/*
 * Tests the capture queue and the settings file, both written to their real file paths and read
 * back, and the text that ResumeInfo alerts and NodePath give. Queue keeps each capture once per
 * ID as a copy, and what it allows depends on CurrentState: while Running or Paused the front
 * capture can be neither moved nor removed, and AdvanceQueue drops the front and clears
 * ResumeInfo. Load returns null for a missing or malformed file instead of throwing. The SavedFile
 * fields are made for both file paths when the class is created and disposed after each test.
 */
using System;
using System.IO;
using System.Linq;
using VALREVEX.UnitCapture;
using Xunit;

namespace VALREVEX.Tests
{
    public class CaptureQueueTests : IDisposable
    {
        private readonly SavedFile m_queueFile = new SavedFile(Queue.GetQueueFilename());
        private readonly SavedFile m_saveFile = new SavedFile(SaveFile.GetConfigFilename());

        public void Dispose()
        {
            m_queueFile.Dispose();
            m_saveFile.Dispose();
        }

        /// <summary>
        /// One checked node 5 in ring 2 of a SONET network, carrying the given NodeID, so that a
        /// round trip can be checked down to the node.
        /// </summary>
        private static Definition Capture(string name, uint nodeId = 0)
        {
            var node = new Node { Number = 5, Checked = true, NodeID = nodeId };
            var ring = new Ring { Number = 2, Nodes = { node } };
            return new Definition { Name = name, EntityList = { new Network { Name = "SONET", Rings = { ring } } } };
        }

        private static Queue Queued(Queue.State state, params string[] names)
        {
            var queue = new Queue();
            foreach (var name in names)
                queue.AddCapture(Capture(name));
            // The state is set after the captures have been added.
            queue.CurrentState = state;
            return queue;
        }

        private static string Names(Queue queue)
        {
            return string.Join(",", queue.CaptureQueue.Select(c => c.Name));
        }

        [Fact]
        public void CaptureQueueJob()
        {
            var first = Capture("first", 77);
            var queue = new Queue();
            queue.AddCapture(first);
            queue.AddCapture(Capture("second"));
            // The same capture added a second time has the same ID, so the queue still holds two
            // entries.
            queue.AddCapture(first);
            queue.CurrentState = Queue.State.Paused;
            queue.ResumeInfo = new ResumeInfo("capture.log", "out", "2026-12-14 08:00:00", "2026-12-14 08_00_00");
            queue.ResumeInfo.AddError("no reply", new NodePath("SONET", 2, 5));
            queue.ResumeInfo.NodesComplete.Add(new NodePath("SONET", 2, 4));
            queue.ResumeInfo.RingsComplete.Add(new RingPath("SONET", 1));

            Queue.Save(queue);
            var loaded = Queue.Load();

            Assert.Equal("first,second", Names(loaded));
            Assert.True(loaded.IsQueued(first));
            Assert.Equal(Queue.State.Paused, loaded.CurrentState);
            Assert.Equal(77u, loaded.CaptureQueue[0].EntityList[0].Rings[0].Nodes[0].NodeID);
            // AddError puts the node path in brackets after "Error at".
            Assert.Equal("Error at [SONET/R2/N5]: no reply", loaded.ResumeInfo.Alerts.Single().Message);
            Assert.Equal("SONET/R2/N4", loaded.ResumeInfo.NodesComplete.Single().ToString());
            Assert.Equal(1, loaded.ResumeInfo.RingsComplete.Single().Ring);
            Assert.Equal(queue.ResumeInfo.AttemptID, loaded.ResumeInfo.AttemptID);

            // Dropping the front capture also clears ResumeInfo, since the saved progress belonged
            // to that capture.
            loaded.AdvanceQueue();
            Assert.Equal("second", Names(loaded));
            Assert.Null(loaded.ResumeInfo);
        }

        [Fact]
        public void QueuedCapturesAreCopiesKeptOncePerId()
        {
            var capture = Capture("first", 77);
            var queue = new Queue();
            queue.AddCapture(capture);
            capture.Name = "renamed";
            queue.AddCapture(capture);

            // The queue keeps a copy: renaming the original afterwards does not reach the queued
            // name, and adding it again is ignored because the ID is already queued.
            Assert.Equal("first", Names(queue));
            Assert.Equal(77u, queue.CaptureQueue[0].EntityList[0].Rings[0].Nodes[0].NodeID);
            // The network list is copied as well, not shared with the original.
            Assert.NotSame(capture.EntityList[0], queue.CaptureQueue[0].EntityList[0]);
            Assert.Throws<ArgumentNullException>(() => queue.AddCapture(null));
            Assert.Throws<ArgumentNullException>(() => queue.IsQueued((string)null));
            Assert.False(queue.IsQueued(Capture("other")));

            queue.CurrentState = Queue.State.Running;
            queue.AdvanceQueue();
            queue.AdvanceQueue();
            queue.CurrentState = Queue.State.Running;
            // Two advances empty the queue, and asking for Running on an empty queue leaves it
            // Stopped.
            Assert.Equal(Queue.State.Stopped, queue.CurrentState);
            Assert.False(queue.IsAnyQueued());
        }

        [Fact]
        public void TheFrontCaptureMovesOnlyWhileStopped()
        {
            var running = Queued(Queue.State.Running, "a", "b", "c");
            // While Running, index 0 is the capture in progress: moving index 1 up or index 0 down
            // would change the front, so both calls leave the order unchanged.
            running.MoveUp(running.CaptureQueue[1].ID);
            running.MoveDown(running.CaptureQueue[0].ID);
            Assert.Equal("a,b,c", Names(running));
            Assert.NotNull(running.ResumeInfo);
            running.MoveUp(running.CaptureQueue[2].ID);
            Assert.Equal("a,c,b", Names(running));
            running.MoveDown(running.CaptureQueue[1].ID);
            Assert.Equal("a,b,c", Names(running));
            // Moving the last entry down or using an unknown ID is ignored rather than throwing.
            running.MoveDown(running.CaptureQueue[2].ID);
            running.MoveUp("missing");
            Assert.Equal("a,b,c", Names(running));

            var stopped = Queued(Queue.State.Stopped, "a", "b", "c");
            // While Stopped the front may move, and no ResumeInfo exists.
            stopped.MoveUp(stopped.CaptureQueue[1].ID);
            Assert.Equal("b,a,c", Names(stopped));
            Assert.Null(stopped.ResumeInfo);
            stopped.MoveDown(stopped.CaptureQueue[0].ID);
            Assert.Equal("a,b,c", Names(stopped));
        }

        [Fact]
        public void TheRunningCaptureIsNotRemoved()
        {
            var running = Queued(Queue.State.Running, "a", "b");
            // The front of a running queue is not removed, though a later entry is; Paused
            // protects the front the same way, while Stopped allows its removal.
            running.RemoveCapture(running.CaptureQueue[0].ID);
            Assert.Equal("a,b", Names(running));
            running.RemoveCapture(running.CaptureQueue[1].ID);
            Assert.Equal("a", Names(running));
            Assert.NotNull(running.ResumeInfo);

            var paused = Queued(Queue.State.Paused, "a", "b");
            paused.RemoveCapture(paused.CaptureQueue[0].ID);
            Assert.Equal("a,b", Names(paused));

            var stopped = Queued(Queue.State.Stopped, "a", "b");
            stopped.RemoveCapture(stopped.CaptureQueue[0].ID);
            Assert.Equal("b", Names(stopped));
            Assert.Null(stopped.ResumeInfo);
        }

        [Fact]
        public void SettingsFileRoundTripAndMissingFiles()
        {
            File.Delete(SaveFile.GetConfigFilename());
            File.Delete(Queue.GetQueueFilename());
            // With neither file present, both loads give null.
            Assert.Null(SaveFile.Load());
            Assert.Null(Queue.Load());

            var settings = new SaveFile { CaptureOutputFolder = "/data/unit captures" };
            settings.Captures.Add(Capture("nightly", 12));
            SaveFile.Save(settings);
            var loaded = SaveFile.Load();

            Assert.Equal("/data/unit captures", loaded.CaptureOutputFolder);
            Assert.Equal("nightly", loaded.Captures.Single().Name);
            Assert.Equal(12u, loaded.Captures[0].EntityList[0].Rings[0].Nodes[0].NodeID);
            // Capture sets no display name, and it loads back as an empty string, not null.
            Assert.Equal("", loaded.Captures[0].EntityList[0].DisplayName);
            Assert.InRange(DateTime.Now - SaveFile.GetConfigLastModifyTime(), TimeSpan.Zero, TimeSpan.FromMinutes(1));

            // A truncated XML document loads as null rather than throwing.
            File.WriteAllText(SaveFile.GetConfigFilename(), "<SaveFile><Captures>");
            Assert.Null(SaveFile.Load());
        }

        [Fact]
        public void AlertsAndPathsReadAsText()
        {
            var resume = new ResumeInfo("log");
            // With a network, group and node the message names the path in brackets; without them
            // it is just "Warning:" and the text, and ToString puts the time as HH:mm:ss in
            // brackets in front.
            var warning = resume.AddWarning("slow", "T1MX", 3, 7);
            var plain = resume.AddWarning("started");
            // The copy has its own alert list: clearing the original afterwards leaves both alerts
            // in the copy.
            var copy = new ResumeInfo(resume);
            resume.Alerts.Clear();

            Assert.Equal("Warning at [T1MX/G3/N7]: slow", warning.Message);
            Assert.Equal("Warning: started", plain.Message);
            Assert.Equal("[" + plain.Time.ToString("HH:mm:ss") + "] Warning: started", plain.ToString());
            Assert.Equal(2, copy.Alerts.Count);
            Assert.Equal("unknown", new NodePath().ToString());
            Assert.Equal("SONET", new NodePath("SONET").ToString());
            Assert.Equal("SONET/R2", new NodePath("SONET", 2).ToString());
            Assert.Equal("Done: SONET/R2/N5", "Done: " + new NodePath("SONET", 2, 5));
            // CompareTo orders by network name first, so SONET 9/9 sorts before T1MX 1/1, while
            // LicencingComparer puts it after.
            Assert.True(new NodePath("SONET", 9, 9).CompareTo(new NodePath("T1MX", 1, 1)) < 0);
            Assert.True(new NodePath.LicencingComparer().Compare(new NodePath("SONET", 9, 9), new NodePath("T1MX", 1, 1)) > 0);
            Assert.Throws<ArgumentNullException>(() => new ResumeInfo((ResumeInfo)null));
        }
    }
}
