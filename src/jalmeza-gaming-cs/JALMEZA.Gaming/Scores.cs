using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.IO;
using System.Text;
using System.Web;

namespace JALMEZA.Gaming
{
    /// <summary>
    /// Provides communication between your application and the JALMEZA scoreboard
    /// </summary>
    public static class Scores
    {
        private static string AppID = string.Empty;
        private static string DeviceID = string.Empty;
        private static bool Initialised = false;
        /// <summary>
        /// HttpWebRequest.Create throws UriFormatException for a malformed value, and RequestHttp
        /// turns that into a null response.
        /// </summary>
        private static string URI = "http://scoreboard.example/services/scores.php";

        public delegate void ScoreSubmitedHandler(SubmitResult[] Results);
        public delegate void ScoreRequestedHandler(Record[] Results);
        public delegate void ScoreRankedHanlder(uint Score, uint Rank);

        private static ScoreSubmitedHandler Handlers_Submitted;
        private static ScoreRequestedHandler Handlers_Requested;
        private static ScoreRankedHanlder Handlers_Ranked;

        /// <summary>
        /// This event is invcoked when the submitting procedure is done.
        /// This event will only be invoked if you call SubmitAsync methods.
        /// </summary>
        public static event ScoreSubmitedHandler OnSubmitted
        {
            add
            {
                // Lock-free add: read the current delegate, build a new combined one and publish
                // it only if the field still holds what was read; if another thread changed it in
                // between, CompareExchange returns that newer value and the loop retries with it.
                // Delegate.Combine always builds a new delegate, so a reader never sees a
                // half-built list.
                ScoreSubmitedHandler OldHandler, Assumption;
                OldHandler = Handlers_Submitted;
                do
                {
                    Assumption = OldHandler;
                    ScoreSubmitedHandler NewHandler = (ScoreSubmitedHandler)Delegate.Combine(Assumption, value);
                    OldHandler = Interlocked.CompareExchange(ref Handlers_Submitted, NewHandler, Assumption);
                }
                while (OldHandler != Assumption);
            }

            remove
            {
                // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler
                // that is not subscribed leaves the list unchanged.
                ScoreSubmitedHandler OldHandler, Assumption;
                OldHandler = Handlers_Submitted;
                do
                {
                    Assumption = OldHandler;
                    ScoreSubmitedHandler NewHandler = (ScoreSubmitedHandler)Delegate.Remove(Assumption, value);
                    OldHandler = Interlocked.CompareExchange(ref Handlers_Submitted, NewHandler, Assumption);
                }
                while (OldHandler != Assumption);
            }
        }

        /// <summary>
        /// This event is invoked when the score requesting is done.
        /// This event will only be invoked if you call Request*ASync methods.
        /// </summary>
        public static event ScoreRequestedHandler OnRequested
        {
            add
            {
                ScoreRequestedHandler OldHandler, Assumption;
                OldHandler = Handlers_Requested;
                do
                {
                    Assumption = OldHandler;
                    ScoreRequestedHandler NewHandler = (ScoreRequestedHandler)Delegate.Combine(Assumption, value);
                    OldHandler = Interlocked.CompareExchange(ref Handlers_Requested, NewHandler, Assumption);
                }
                while (OldHandler != Assumption);
            }

            remove
            {
                ScoreRequestedHandler OldHandler, Assumption;
                OldHandler = Handlers_Requested;
                do
                {
                    Assumption = OldHandler;
                    ScoreRequestedHandler NewHandler = (ScoreRequestedHandler)Delegate.Remove(Assumption, value);
                    OldHandler = Interlocked.CompareExchange(ref Handlers_Requested, NewHandler, Assumption);
                }
                while (OldHandler != Assumption);
            }
        }

        /// <summary>
        /// This event is invoked when the Rank service is done requesting.
        /// This event will only be invoked when the RequestRankASync is called.
        /// </summary>
        public static event ScoreRankedHanlder OnRanked
        {
            add
            {
                ScoreRankedHanlder OldHandler, Assumption;
                OldHandler = Handlers_Ranked;
                do
                {
                    Assumption = OldHandler;
                    ScoreRankedHanlder NewHandler = (ScoreRankedHanlder)Delegate.Combine(Assumption, value);
                    OldHandler = Interlocked.CompareExchange(ref Handlers_Ranked, NewHandler, Assumption);
                }
                while (OldHandler != Assumption);
            }

            remove
            {
                ScoreRankedHanlder OldHandler, Assumption;
                OldHandler = Handlers_Ranked;
                do
                {
                    Assumption = OldHandler;
                    ScoreRankedHanlder NewHandler = (ScoreRankedHanlder)Delegate.Remove(Assumption, value);
                    OldHandler = Interlocked.CompareExchange(ref Handlers_Ranked, NewHandler, Assumption);
                }
                while (OldHandler != Assumption);
            }
        }

        /// <summary>
        /// Id of this application. Obtained from the terminal pages
        /// </summary>
        ///
        /// <param name="AppID">
        /// A unique refference for application
        /// set null to keep current setting
        /// default: null
        /// </param>
        ///
        /// <param name="DeviceID">
        /// A unique refference for this device (phone)
        /// Can be omitted by setting to null, but will force the SDK to create a new virtual device.
        /// This will greatly affect the ranking feature. It is recommended to create a unique refference EVEN IF
        /// you use other third party identification service (like Facebook).
        /// set null for this library to take care of the DeviceID.
        /// set null to keep current setting
        /// default: null
        /// </param>
        public static void Initialise(string AppID, string DeviceID)
        {
            if (AppID != null)
                Scores.AppID = AppID;
            // A null DeviceID keeps the current one, and a GUID is generated only while none is
            // set, so repeated calls with null keep the same virtual device.
            if (DeviceID != null)
                Scores.DeviceID = DeviceID;
            else if (Scores.DeviceID == string.Empty)
                Scores.DeviceID = Guid.NewGuid().ToString();

            // Both IDs must be non-empty; every public request method checks this flag first, and
            // a later call with empty strings can clear it again.
            Initialised = Scores.AppID != null && Scores.AppID != string.Empty && Scores.DeviceID != null && Scores.DeviceID != string.Empty;

            // Process-wide setting: stops HttpWebRequest from sending an "Expect: 100-continue"
            // header and waiting for the interim reply before posting the body.
            if (Initialised)
                ServicePointManager.Expect100Continue = false;
        }

        /// <summary>
        /// Submitting new score
        /// </summary>
        /// <param name="Nickname">The player's nickname obtained from the IAB SDK</param>
        /// <param name="Score">Player's score</param>
        /// <returns>Return the server response</returns>
        public static SubmitResult Submit(string Nickname, uint Score)
        {
            try
            {
                // The array overload returns an empty array when the library is not initialised,
                // the request fails or no response line parses, so indexing [0] throws here and
                // the fallback result reports failure under this device's ID.
                return Submit(Nickname, Score, new RecordID[] { })[0];
            }
            catch (IndexOutOfRangeException)
            {
                SubmitResult result = new SubmitResult();
                result.ID = new RecordID(DeviceID, RecordIDTypes.DeviceID);
                result.Successed = false;
                return result;
            }
        }

        /// <summary>
        /// Submitting new score
        /// </summary>
        /// <param name="Nickname">The player's nickname obtained from the IAB SDK</param>
        /// <param name="Score">Player's score</param>
        /// <param name="IDs">Collections of IDs to submit. They must be obtained from 3rd party API</param>
        /// <returns>Return the server response</returns>
        public static SubmitResult[] Submit(string Nickname, uint Score, RecordID[] IDs)
        {
            if (!Initialised)
                return new SubmitResult[] { };

            Dictionary<string, object> Params = new Dictionary<string, object>();

            Params["nickname"] = Nickname;
            Params["score"] = Score;
            Params["cmd"] = "send";

            // This device's ID always comes first, followed by the caller's IDs, each as
            // "type|value" joined by commas. Example: device "abc" plus Facebook ID "42" gives
            // "1|abc,2|42". IDs must not be null.
            string IDsStr = ((byte)RecordIDTypes.DeviceID).ToString() + "|" + DeviceID;

            for (int i = 0; i < IDs.Length; i++)
                IDsStr += "," + (byte)IDs[i].Type + "|" + IDs[i].Value;

            Params["IDs"] = IDsStr;

            string resp = RequestHttp(Params);

            if (resp == null)
                return new SubmitResult[] { };

            string[] ResultsArr = resp.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

            List<SubmitResult> Results = new List<SubmitResult>();

            for (int i = 0; i < ResultsArr.Length; i++)
            {
                // Each response line is "type|success|value"; lines with any other field count are
                // ignored, and a line counts as successful only when the middle field is exactly
                // "1".
                string[] ReportInfo = ResultsArr[i].Split(new string[] { "|" }, StringSplitOptions.None);

                if (ReportInfo.Length == 3)
                {
                    try
                    {
                        SubmitResult Result;
                        Result.ID = new RecordID(ReportInfo[2], (RecordIDTypes)byte.Parse(ReportInfo[0]));
                        // A line whose type is not a number is skipped, so the result can hold
                        // fewer entries than IDs were sent.
                        Result.Successed = ReportInfo[1] == "1";

                        Results.Add(Result);
                    }
                    catch (FormatException)
                    { }
                }
            }

            return Results.ToArray();
        }

        /// <summary>
        /// Submitting new score asynchronously with this device's ID
        /// </summary>
        /// <param name="Nickname">The player's nickname obtained from the IAB SDK</param>
        /// <param name="Scores">Player's score</param>
        public static void SubmitAsync(string Nickname, uint Scores)
        {
            SubmitAsync(Nickname, Scores, new RecordID[] { });
        }

        /// <summary>
        /// Submitting new score asynchronously
        /// </summary>
        /// <param name="Nickname">The player's nickname obtained from the IAB SDK</param>
        /// <param name="Scores">Player's score</param>
        /// <param name="IDs">Collections of IDs to submit. They must be obtained from 3rd party API</param>
        public static void SubmitAsync(string Nickname, uint Scores, RecordID[] IDs)
        {
            Thread SubmitThread = new Thread(SubmitASyncThread);
            // Argument order here must match the unpacking in SubmitASyncThread: nickname, score,
            // IDs.
            SubmitThread.Start(new object[] { Nickname, Scores, IDs });
        }

        /// <summary>
        /// Requesting scores by IDs
        /// </summary>
        /// <param name="IDs">A collections of IDs to filter the scores. Null for no filtering.</param>
        /// <param name="NoOfRecords">The number of records to return. Max: 100</param>
        /// <returns>All matching scores</returns>
        public static Record[] RequestByID(RecordID[] IDs, uint NoOfRecords = 10, OrderTypes Sort = OrderTypes.Highest)
        {
            if (!Initialised)
                return new Record[] { };

            // A null array returns no records without contacting the server.
            if (IDs == null)
                return new Record[] { };

            Dictionary<string, object> Params = new Dictionary<string, object>();

            Params["NOR"] = NoOfRecords;
            // Sent as 0 for Highest and 1 for Lowest.
            Params["sort"] = (byte)Sort;

            string IDsStr = "";

            // Builds ",type|value" for every ID and then drops the leading comma. Example: one
            // Facebook ID "42" gives ",2|42" and then "2|42"; an empty array sends an empty IDs
            // value.
            for (int i = 0; i < IDs.Length; i++)
                IDsStr += "," + (byte)IDs[i].Type + "|" + IDs[i].Value;

            if (IDsStr.Length > 1)
                IDsStr = IDsStr.Substring(1);

            Params["IDs"] = IDsStr;

            return Request(Params);
        }

        /// <summary>
        /// Requesting scores given a set of flags
        /// </summary>
        /// <param name="TypeFlag">A set of flags of the same type of record that will be requested</param>
        /// <param name="NoOfRecords">Number of record to request</param>
        /// <param name="Sort">Specifies if returned valies should be sorted after filtering</param>
        /// <returns>All matching scores</returns>
        public static Record[] RequestByType(RecordIDTypes TypeFlag, uint NoOfRecords = 10, OrderTypes Sort = OrderTypes.Highest)
        {
            if (!Initialised)
                return new Record[] { };

            Dictionary<string, object> Params = new Dictionary<string, object>();

            Params["NOR"] = NoOfRecords;
            Params["sort"] = (byte)Sort;
            Params["types"] = (byte)TypeFlag;

            return Request(Params);
        }

        /// <summary>
        /// Requesting score rank
        /// </summary>
        /// <param name="Score">Score to request</param>
        /// <param name="Sort">Specifies sorty algorithm</param>
        /// <returns>Returns the rank of the score. 0 if error occurs</returns>
        public static uint RequestRank(uint Score, OrderTypes Sort = OrderTypes.Highest)
        {
            if (!Initialised)
                return 0;

            Dictionary<string, object> Params = new Dictionary<string, object>();
            Params["score"] = Score;
            Params["cmd"] = "rank";
            Params["sort"] = (byte)Sort;

            string resp = RequestHttp(Params);

            if (resp == null)
                return 0;

            try
            {
                // uint.Parse accepts surrounding whitespace, so a trailing newline in the response
                // still parses; anything non-numeric yields 0, the same value used for every
                // error.
                return uint.Parse(resp);
            }
            catch (FormatException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Requesting scores by IDs asynchronously
        /// </summary>
        /// <param name="IDs">A collections of IDs to filter the scores. Null for no filtering.</param>
        /// <param name="NoOfRecords">The number of records to return. Max: 100</param>
        public static void RequestByIDAsync(RecordID[] IDs, uint NoOfRecords = 10, OrderTypes Sort = OrderTypes.Highest)
        {
            if (!Initialised)
                return;

            // When not initialised or given null IDs, no thread is started and OnRequested is
            // never raised for this call.
            if (IDs == null)
                return;

            Dictionary<string, object> Params = new Dictionary<string, object>();

            Params["NOR"] = NoOfRecords;
            Params["sort"] = (byte)Sort;

            string IDsStr = "";

            for (int i = 0; i < IDs.Length; i++)
                IDsStr += "," + (byte)IDs[i].Type + "|" + IDs[i].Value;

            if (IDsStr.Length > 1)
                IDsStr = IDsStr.Substring(1);

            Params["IDs"] = IDsStr;

            // Each call starts its own thread; OnRequested runs on that worker thread, not on the
            // caller's.
            Thread RequestThread = new Thread(RequestASyncThread);
            RequestThread.Start(Params);
        }

        /// <summary>
        /// Requesting scores given a set of flags asynchronously
        /// </summary>
        /// <param name="TypeFlag">A set of flags of the same type of record that will be requested</param>
        /// <param name="NoOfRecords">Number of record to request</param>
        /// <param name="Sort">Specifies if returned valies should be sorted after filtering</param>
        public static void RequestByTypeASync(RecordIDTypes TypeFlag, uint NoOfRecords = 10, OrderTypes Sort = OrderTypes.Highest)
        {
            if (!Initialised)
                return;

            Dictionary<string, object> Params = new Dictionary<string, object>();

            Params["NOR"] = NoOfRecords;
            Params["sort"] = (byte)Sort;
            Params["types"] = (byte)TypeFlag;

            Thread RequestThread = new Thread(RequestASyncThread);
            RequestThread.Start(Params);
        }

        /// <summary>
        /// Requesting score rank asynchronously
        /// </summary>
        /// <param name="Score">Score to request</param>
        /// <param name="Sort">Specifies sorty algorithm</param>
        public static void RequestRankASync(uint Score, OrderTypes Sort = OrderTypes.Highest)
        {
            // No initialisation check here; RequestRank returns 0 when not initialised, so
            // OnRanked still fires with rank 0.
            Thread RankThread = new Thread(RequestRankASyncThread);
            // Boxed as uint and OrderTypes; the worker unboxes them in the same order and with the
            // same exact types, so changing either side alone makes the cast throw.
            RankThread.Start(new object[] { Score, Sort });
        }

        /// <summary>
        /// Worker thread for SubmitAsync
        /// </summary>
        /// <param name="data"></param>
        private static void SubmitASyncThread(object data)
        {
            // Unpacks the array built in SubmitAsync; OnSubmitted runs on this worker thread and
            // receives an empty array when submission fails.
            object[] Param = (object[])data;
            SubmitResult[] Results = Submit((string)Param[0], (uint)Param[1], (RecordID[])Param[2]);

            if (Handlers_Submitted != null)
                Handlers_Submitted(Results);
        }

        /// <summary>
        /// Worker thread for RequestASync
        /// </summary>
        /// <param name="data"></param>
        private static void RequestASyncThread(object data)
        {
            Record[] Result = Request((Dictionary<string, object>)data);

            if (Handlers_Requested != null)
                Handlers_Requested(Result);
        }

        /// <summary>
        /// Worker thread for RequestRankASync
        /// </summary>
        /// <param name="data"></param>
        private static void RequestRankASyncThread(object data)
        {
            object[] Params = (object[])data;

            uint Score = (uint)Params[0];
            OrderTypes Sort = (OrderTypes)Params[1];

            uint res = RequestRank(Score, Sort);

            if (Handlers_Ranked != null)
                Handlers_Ranked(Score, res);
        }

        /// <summary>
        /// Generates query string
        /// </summary>
        /// <param name="data">The parameters to send</param>
        /// <returns>The encoded string</returns>
        private static string GenerateEncodedData(Dictionary<string, object> data)
        {
            // appID is always the first field. Every other value goes through ToString and
            // UrlEncode, so none may be null. Example: AppID "my app" with cmd "rank" gives
            // "appID=my+app&cmd=rank".
            string formatStr = "appID=" + HttpUtility.UrlEncode(AppID);
            foreach (KeyValuePair<string, object> param in data)
                formatStr += "&" + HttpUtility.UrlEncode(param.Key) + "=" + HttpUtility.UrlEncode(param.Value.ToString());

            return formatStr;
        }

        /// <summary>
        /// Sending command to server
        /// </summary>
        /// <param name="data">The command's data</param>
        /// <returns>The server's response</returns>
        private static string RequestHttp(Dictionary<string, object> data)
        {
            HttpWebRequest Request;
            try
            {
                Request = (HttpWebRequest)HttpWebRequest.Create(URI);
            }
            catch (UriFormatException)
            {
                return null;
            }
            Request.Method = "POST";
            Request.ContentType = "application/x-www-form-urlencoded";

            string formatStr = GenerateEncodedData(data);

            // UrlEncode output is plain ASCII, so ASCII encoding loses nothing, and the byte count
            // is the correct Content-Length.
            byte[] datEncoded = Encoding.ASCII.GetBytes(formatStr);
            // Content-Length has to be set before GetRequestStream, which starts sending the
            // request.
            Request.ContentLength = datEncoded.Length;

            Stream Stream;
            try
            {
                Stream = Request.GetRequestStream();
                Stream.Write(datEncoded, 0, datEncoded.Length);
                Stream.Close();
            }
            catch (WebException)
            {
                return null;
            }

            HttpWebResponse Response;
            try
            {
                Response = (HttpWebResponse)Request.GetResponse();
            }
            catch (WebException e)
            {
                // A WebException may still carry the server's error response; when there is none
                // this is null, and the null check below turns it into a null return.
                Response = (HttpWebResponse)e.Response;
            }

            try
            {
                // Only a 200 response yields a body; any other status closes the response and
                // returns null.
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    Stream = Response.GetResponseStream();

                    MemoryStream MemStream = new MemoryStream();

                    // The body is read in 16 KB chunks into memory with a 10 ms pause after each,
                    // and decoded as UTF-8 only once it is complete, so a multi-byte character
                    // split across two chunks still decodes correctly.
                    byte[] buff = new byte[16384];
                    int cnt;
                    while ((cnt = Stream.Read(buff, 0, buff.Length)) > 0)
                    {
                        MemStream.Write(buff, 0, cnt);
                        Thread.Sleep(10);
                    }

                    string resp = Encoding.UTF8.GetString(MemStream.ToArray());

                    MemStream.Close();
                    Stream.Close();
                    Response.Close();

                    return resp;
                }

                Response.Close();
            }
            catch (WebException)
            {
                return null;
            }
            catch (NullReferenceException)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Requesting the server and handle its response
        /// </summary>
        /// <param name="data">The request</param>
        /// <returns>All scores that matched with the requests</returns>
        private static Record[] Request(Dictionary<string, object> data)
        {
            // Sets cmd on the caller's dictionary, which both the sync and async request paths
            // rely on.
            data["cmd"] = "request";
            string resp = RequestHttp(data);

            List<Record> Records = new List<Record>();

            if (resp != null)
            {
                // Empty lines are kept here but are then dropped by the six-field check.
                string[] RecordsArr = resp.Split(new string[] { "\n" }, StringSplitOptions.None);
                foreach (string Record in RecordsArr)
                {
                    string[] RecordAttrArr = Record.Split(new string[] { "&" }, StringSplitOptions.None);
                    // Each line is "nickname&score&idValue&idType&time&rank". The nickname, ID
                    // value and time are URL-decoded so that an encoded '&' inside them does not
                    // split the line.
                    if (RecordAttrArr.Length == 6)
                    {
                        try
                        {
                            Records.Add(new Record
                            {
                                Nickname = HttpUtility.UrlDecode(RecordAttrArr[0]),
                                Score = uint.Parse(RecordAttrArr[1]),
                                ID = new RecordID
                                {
                                    Value = HttpUtility.UrlDecode(RecordAttrArr[2]),
                                    Type = (RecordIDTypes)byte.Parse(RecordAttrArr[3])
                                },
                                Time = DateTime.Parse(HttpUtility.UrlDecode(RecordAttrArr[4])),
                                Rank = uint.Parse(RecordAttrArr[5])
                            });
                        }
                        catch (FormatException)
                        { }
                    }
                }
            }

            return Records.ToArray();
        }

        /// <summary>
        /// Represents an ID
        /// </summary>
        public struct RecordID
        {
            /// <summary>
            /// The value of the ID
            /// </summary>
            public string Value;
            /// <summary>
            /// The type of the ID
            /// </summary>
            public RecordIDTypes Type;

            /// <summary>
            /// Initialises a new RecordID
            /// </summary>
            /// <param name="value">The value of the ID</param>
            /// <param name="type">The type of the ID</param>
            public RecordID(string value, RecordIDTypes type)
            {
                this.Value = value;
                this.Type = type;
            }

            /// <summary>
            /// Converts Facebook data to RecordID array
            /// </summary>
            /// <param name="data">The data object obtained from Facebook.GetFriendScores()[i]</param>
            /// <returns></returns>
            public static RecordID[] FromFacebookData(object data)
            {
                List<RecordID> Filters = new List<RecordID>();

                try
                {
                    // Expects a List<object> of dictionaries, each with a string "id" entry. A
                    // cast failure stops the loop but keeps the IDs collected so far.
                    List<object> FriendsData = (List<object>)data;

                    for (int i = 0; i < FriendsData.Count; i++)
                    {
                        Dictionary<string, object> FriendData = (Dictionary<string, object>)FriendsData[i];
                        Filters.Add(new RecordID((string)FriendData["id"], RecordIDTypes.FacebookID));
                    }
                }
                catch (InvalidCastException)
                { }
                catch (IndexOutOfRangeException)
                { }

                return Filters.ToArray();
            }
        }

        /// <summary>
        /// Flags for sorting
        /// </summary>
        [Flags]
        public enum OrderTypes : byte
        {
            /// <summary>
            /// Sort with the highest returned at first
            /// </summary>
            Highest = 0,
            /// <summary>
            /// Sort with the lowest returned at first
            /// </summary>
            Lowest = 1
        }

        /// <summary>
        /// Represents a score returned by the server
        /// </summary>
        public struct Record
        {
            /// <summary>
            /// The respective player's nickname
            /// </summary>
            public string Nickname;
            /// <summary>
            /// The player's score
            /// </summary>
            public uint Score;
            /// <summary>
            /// The ID of the score record number
            /// </summary>
            public RecordID ID;
            /// <summary>
            /// The time when the score came
            /// </summary>
            public DateTime Time;
            /// <summary>
            /// The score's rank.
            /// This is only returned when requesting rank.
            /// </summary>
            public uint Rank;
        }

        /// <summary>
        /// Specifies the type of the record
        /// </summary>
        [Flags]
        public enum RecordIDTypes : uint
        {
            /// <summary>
            /// The score is identified by the device's ID.
            /// </summary>
            DeviceID = 0x1,
            /// <summary>
            /// The score is a Facebook's score. The returned ID will be the Facebook ID.
            /// </summary>
            FacebookID = 0x2,
            /// <summary>
            /// The score is a Google's score. The returned ID will be the Goole ID.
            /// </summary>
            GoogleID = 0x4,
            /// <summary>
            /// The score is a Twitter's score. The returned ID will be the Twitter ID.
            /// </summary>
            TwitterID = 0x8,
            /// <summary>
            /// The combination of all four flags (1|2|4|8). Type values are sent cast to byte, so
            /// this goes out as "15".
            /// </summary>
            All = 0xF
        }

        /// <summary>
        /// A struct to tell the result of the SubmitAsync action
        /// </summary>
        public struct SubmitResult
        {
            /// <summary>
            /// The ID of the requested score
            /// </summary>
            public RecordID ID;
            /// <summary>
            /// A boolean to tell whether the submit went OK
            /// </summary>
            public bool Successed;
        }
    }
}
