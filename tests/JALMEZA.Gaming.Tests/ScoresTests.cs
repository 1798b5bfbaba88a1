using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static JALMEZA.Gaming.Scores;
using Record = JALMEZA.Gaming.Scores.Record;

namespace JALMEZA.Gaming.Tests
{
    /// <summary>
    /// Each use of Scores as a game calls it, against the stand-in; one class, so they run one at a time,
    /// each under its own app ID
    /// </summary>
    public class ScoresTests : IClassFixture<ScoreboardFixture>
    {
        /// <summary>
        /// Bounds every wait on an event or on connections closing, so a missing callback fails the
        /// test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

        [Fact]
        public void Initialise_NothingBeforeIt_NullDeviceIDMakesOne()
        {
            // With an empty device ID, the test expects the same empty outcome as an unreachable
            // service: a failed submit, no records and rank 0.
            Scores.Initialise("initialise", "");
            Assert.False(Scores.Submit("Ann", 100).Successed);
            Assert.Empty(Scores.RequestByType(RecordIDTypes.All));
            Assert.Equal(0u, Scores.RequestRank(100));

            // With null IDs, the test expects the library to make a device ID that parses as a
            // GUID and to file the score under it.
            Scores.Initialise(null, null);
            SubmitResult Result = Scores.Submit("Ann", 100);

            Assert.True(Result.Successed);
            Assert.True(Guid.TryParse(Result.ID.Value, out _));
            Assert.Equal("Ann", Assert.Single(Scores.RequestByID(new RecordID[] { Result.ID })).Nickname);
        }

        [Fact]
        public void Submit_ResultPerID_RecordsFiled()
        {
            Scores.Initialise("submit", "device");
            RecordID Device = new RecordID("device", RecordIDTypes.DeviceID);
            RecordID Facebook = new RecordID("fb-ann", RecordIDTypes.FacebookID);

            // A submit without extra IDs gives one result under the device ID. With extra IDs, the
            // device ID's result comes first, followed by the given IDs in order.
            SubmitResult Own = Scores.Submit("Ann", 300);
            SubmitResult[] Results = Scores.Submit("Ann", 500, new RecordID[] { Facebook });

            Assert.Equal(Device, Own.ID);
            Assert.True(Own.Successed);
            Assert.Equal(new[] { Device, Facebook }, Results.Select(Result => Result.ID));
            Assert.All(Results, Result => Assert.True(Result.Successed));
            Assert.Equal(new[] { (Device, 500u), (Facebook, 500u), (Device, 300u) },
                Scores.RequestByType(RecordIDTypes.All).Select(Record => (Record.ID, Record.Score)));
        }

        [Fact]
        public void Submit_IDAnsweredZero_NotSuccessed()
        {
            Scores.Initialise("unfiled", "device");

            SubmitResult[] Results = Scores.Submit("Ann", 100, new RecordID[] { new RecordID("", RecordIDTypes.FacebookID) });

            Assert.Equal(new[] { true, false }, Results.Select(Result => Result.Successed));
        }

        [Fact]
        public async Task SubmitAsync_OneResultPerID()
        {
            Scores.Initialise("submit-async", "device");
            TaskCompletionSource<SubmitResult[]> Submitted = new TaskCompletionSource<SubmitResult[]>();
            // TrySetResult ignores any second firing. The handler is added before SubmitAsync so
            // the event can't be missed.
            ScoreSubmitedHandler Handler = Results => Submitted.TrySetResult(Results);

            Scores.OnSubmitted += Handler;
            Scores.SubmitAsync("Bob", 500);
            SubmitResult[] Results = await Submitted.Task.WaitAsync(Timeout);
            Scores.OnSubmitted -= Handler;

            Assert.Equal(new RecordID("device", RecordIDTypes.DeviceID), Assert.Single(Results).ID);
            Assert.Equal(500u, Assert.Single(Scores.RequestByType(RecordIDTypes.All)).Score);
        }

        [Fact]
        public async Task RequestByID_OnlyGivenIDs_SortedAndLimited()
        {
            Scores.Initialise("request-id", "device");
            RecordID Ann = new RecordID("fb-ann", RecordIDTypes.FacebookID);
            RecordID Cat = new RecordID("g-cat", RecordIDTypes.GoogleID);
            Scores.Submit("Ann", 100, new RecordID[] { Ann });
            Scores.Submit("Ben", 300, new RecordID[] { new RecordID("fb-ben", RecordIDTypes.FacebookID) });
            Scores.Submit("Cat", 200, new RecordID[] { Cat });
            RecordID[] Friends = new RecordID[] { Ann, Cat };

            // Each submit also files under the device ID, so the app holds six records: 100, 100,
            // 200, 200, 300 and 300. Ranks count all of them, not only the friends: Cat's 200 has
            // two better records (rank 3), and Ann's 100 has four (rank 5).
            Record[] Highest = Scores.RequestByID(Friends);
            Assert.Equal(new[] { (Cat, "Cat", 200u, 3u), (Ann, "Ann", 100u, 5u) },
                Highest.Select(Record => (Record.ID, Record.Nickname, Record.Score, Record.Rank)));
            // Asking for one record, lowest first, keeps only Ann's 100.
            Assert.Equal(Ann, Assert.Single(Scores.RequestByID(Friends, 1, OrderTypes.Lowest)).ID);

            TaskCompletionSource<Record[]> Requested = new TaskCompletionSource<Record[]>();
            ScoreRequestedHandler Handler = Records => Requested.TrySetResult(Records);
            Scores.OnRequested += Handler;
            Scores.RequestByIDAsync(Friends, 10, OrderTypes.Lowest);
            Record[] Lowest = await Requested.Task.WaitAsync(Timeout);
            Scores.OnRequested -= Handler;

            Assert.Equal(new[] { Ann, Cat }, Lowest.Select(Record => Record.ID));
        }

        [Fact]
        public async Task RequestByType_OnlyTypesInFlags()
        {
            Scores.Initialise("request-type", "device");
            // One submit with two extra IDs files three records: device, Facebook and Twitter.
            Scores.Submit("Ann", 100, new RecordID[] { new RecordID("fb-ann", RecordIDTypes.FacebookID), new RecordID("tw-ann", RecordIDTypes.TwitterID) });

            Assert.Equal(new[] { RecordIDTypes.FacebookID, RecordIDTypes.TwitterID },
                Scores.RequestByType(RecordIDTypes.FacebookID | RecordIDTypes.TwitterID).Select(Record => Record.ID.Type).OrderBy(Type => Type));

            TaskCompletionSource<Record[]> Requested = new TaskCompletionSource<Record[]>();
            ScoreRequestedHandler Handler = Records => Requested.TrySetResult(Records);
            Scores.OnRequested += Handler;
            // Only the device record has the DeviceID flag.
            Scores.RequestByTypeASync(RecordIDTypes.DeviceID);
            Record[] Devices = await Requested.Task.WaitAsync(Timeout);
            Scores.OnRequested -= Handler;

            Assert.Equal(new RecordID("device", RecordIDTypes.DeviceID), Assert.Single(Devices).ID);
        }

        [Fact]
        public async Task RequestRank_BothSorts()
        {
            Scores.Initialise("rank", "device");
            // Each submit files one device record, giving scores 100, 300 and 400.
            foreach (uint Score in new uint[] { 100, 300, 400 })
                Scores.Submit("Ann", Score);

            // Highest first, two records (300 and 400) beat 200, so its rank is 3. Lowest first,
            // only 100 beats it, so its rank is 2.
            Assert.Equal(3u, Scores.RequestRank(200));
            Assert.Equal(2u, Scores.RequestRank(200, OrderTypes.Lowest));

            TaskCompletionSource<(uint, uint)> Ranked = new TaskCompletionSource<(uint, uint)>();
            ScoreRankedHanlder Handler = (Score, Rank) => Ranked.TrySetResult((Score, Rank));
            Scores.OnRanked += Handler;
            // Lowest first, 100 and 300 are below 400, so the event should carry (400, 3).
            Scores.RequestRankASync(400, OrderTypes.Lowest);
            (uint, uint) ScoreAndRank = await Ranked.Task.WaitAsync(Timeout);
            Scores.OnRanked -= Handler;

            Assert.Equal((400u, 3u), ScoreAndRank);
        }

        [Fact]
        public void FromFacebookData_FriendsIDs_WrongShapeEmpty()
        {
            // Only each entry's "id" is expected to matter; the extra "score" key is ignored.
            List<object> Friends = new List<object>
            {
                new Dictionary<string, object> { ["id"] = "101", ["score"] = 5 },
                new Dictionary<string, object> { ["id"] = "102" }
            };

            Assert.Equal(new[] { new RecordID("101", RecordIDTypes.FacebookID), new RecordID("102", RecordIDTypes.FacebookID) },
                RecordID.FromFacebookData(Friends));
            // A single dictionary rather than a list is the wrong shape, and the test expects an
            // empty array.
            Assert.Empty(RecordID.FromFacebookData(new Dictionary<string, object> { ["id"] = "101" }));
        }

        [Fact]
        public void ServiceUnreachable_EmptyResults()
        {
            IWebProxy Proxy = WebRequest.DefaultWebProxy;
            // FreePort returns a port nothing listens on, so every request through this proxy is
            // refused.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ScoreboardFixture.FreePort());
            try
            {
                Scores.Initialise("unreachable", "device");

                Assert.False(Scores.Submit("Ann", 100).Successed);
                Assert.Empty(Scores.RequestByType(RecordIDTypes.All));
                Assert.Equal(0u, Scores.RequestRank(100));
            }
            finally
            {
                WebRequest.DefaultWebProxy = Proxy;
            }
        }

        [Fact]
        public void ServiceFailing_EmptyResults_ConnectionsReleased()
        {
            IWebProxy Proxy = WebRequest.DefaultWebProxy;
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            // Counts connections still open; each is decremented only when AnswerFailed sees the
            // client close it.
            int Connections = 0;
            Task.Run(() =>
            {
                while (true)
                {
                    TcpClient Client = Listener.AcceptTcpClient();
                    Interlocked.Increment(ref Connections);
                    Task.Run(() =>
                    {
                        AnswerFailed(Client);
                        Interlocked.Decrement(ref Connections);
                    });
                }
            });
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port);
            try
            {
                Scores.Initialise("failing", "device");

                Assert.False(Scores.Submit("Ann", 100).Successed);
                Assert.Empty(Scores.RequestByType(RecordIDTypes.All));
                Assert.Equal(0u, Scores.RequestRank(100));
                // After the three failed calls, the test expects the library to have closed its
                // connections, allowing at most one still open within Timeout.
                Assert.True(SpinWait.SpinUntil(() => Connections <= 1, Timeout));
            }
            finally
            {
                WebRequest.DefaultWebProxy = Proxy;
                // Stopping the listener makes the pending AcceptTcpClient throw, which ends the
                // accept loop.
                Listener.Stop();
            }
        }

        /// <summary>
        /// Answers every request on a connection with 500 and a body, as a failing service does, until the client closes it
        /// </summary>
        private static void AnswerFailed(TcpClient Client)
        {
            using StreamReader Reader = new StreamReader(Client.GetStream());
            // Content-Length 5 matches the five-byte body "error".
            byte[] Answer = Encoding.ASCII.GetBytes("HTTP/1.1 500 Internal Server Error\r\nContent-Length: 5\r\n\r\nerror");
            string Line;
            int Length = 0;
            while ((Line = Reader.ReadLine()) != null)
            {
                // "Content-Length: " is 16 characters long, so the rest of the line is the number.
                if (Line.StartsWith("Content-Length: "))
                    Length = int.Parse(Line.Substring(16));
                else if (Line == string.Empty)
                {
                    // A blank line ends the headers. Reading exactly the body's length leaves the
                    // next request's first line at the front of the stream before the 500 is
                    // written.
                    Reader.ReadBlock(new char[Length], 0, Length);
                    Client.GetStream().Write(Answer, 0, Answer.Length);
                }
            }
        }
    }
}
