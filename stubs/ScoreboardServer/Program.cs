// Stand-in for the JALMEZA scoreboard service (services/scores.php), which can't be had here.
// It answers the commands that JALMEZA.Gaming's Scores sends, keeping every application's records in memory.
// Start it on loopback only: dotnet run --project stubs/ScoreboardServer -- --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace JALMEZA.Gaming.Stubs
{
    /// <summary>
    /// A score filed by the stand-in
    /// </summary>
    public class Record
    {
        public string Nickname;
        public uint Score;
        public uint Type;
        public string Value;
        public DateTime Time;
    }

    /// <summary>
    /// Serves scores.php for whatever host a request names, so that a client reaches it through the proxy setting
    /// </summary>
    public static class ScoreboardServer
    {
        private static Dictionary<string, List<Record>> Apps = new Dictionary<string, List<Record>>();

        public static void Main(string[] args)
        {
            WebApplication App = WebApplication.CreateBuilder(args).Build();
            App.MapPost("/services/scores.php", Handle);
            App.Run();
        }

        /// <summary>
        /// Answers one command of one application
        /// </summary>
        /// <param name="Context">The request and its response</param>
        private static async Task Handle(HttpContext Context)
        {
            IFormCollection Form = await Context.Request.ReadFormAsync();
            string AppID = Form["appID"];
            string Answer = null;

            if (!string.IsNullOrEmpty(AppID))
            {
                lock (Apps)
                {
                    if (!Apps.TryGetValue(AppID, out List<Record> Records))
                        Apps[AppID] = Records = new List<Record>();

                    bool Lowest = Form["sort"] == "1";

                    switch ((string)Form["cmd"])
                    {
                        case "send":
                            Answer = Send(Records, Form["nickname"], uint.Parse(Form["score"]), ParseIDs(Form["IDs"]));
                            break;
                        case "request":
                            Answer = Request(Records, Form, Lowest);
                            break;
                        case "rank":
                            Answer = Rank(Records, uint.Parse(Form["score"]), Lowest).ToString();
                            break;
                    }
                }
            }

            if (Answer == null)
            {
                Context.Response.StatusCode = 400;
                return;
            }

            await Context.Response.WriteAsync(Answer);
        }

        /// <summary>
        /// Files the score under each ID that has a value
        /// </summary>
        /// <returns>A line "type|1|value" for each filed ID, "type|0|value" for each other</returns>
        private static string Send(List<Record> Records, string Nickname, uint Score, List<Record> IDs)
        {
            List<string> Lines = new List<string>();

            foreach (Record ID in IDs)
            {
                bool Filed = ID.Value != string.Empty;
                if (Filed)
                    Records.Add(new Record { Nickname = Nickname, Score = Score, Type = ID.Type, Value = ID.Value, Time = DateTime.UtcNow });

                Lines.Add(ID.Type + "|" + (Filed ? "1" : "0") + "|" + ID.Value);
            }

            return string.Join("\n", Lines);
        }

        /// <summary>
        /// Lists the records filed under the IDs, or of the types, that the request names
        /// </summary>
        /// <returns>A line "nickname&amp;score&amp;idvalue&amp;type&amp;time&amp;rank" for each record, at most NOR</returns>
        private static string Request(List<Record> Records, IFormCollection Form, bool Lowest)
        {
            IEnumerable<Record> Matching;

            if (Form.ContainsKey("IDs"))
            {
                List<Record> IDs = ParseIDs(Form["IDs"]);
                Matching = Records.Where(Record => IDs.Any(ID => ID.Type == Record.Type && ID.Value == Record.Value));
            }
            else
            {
                uint Types = uint.Parse(Form["types"]);
                Matching = Records.Where(Record => (Record.Type & Types) != 0);
            }

            Matching = Lowest ? Matching.OrderBy(Record => Record.Score) : Matching.OrderByDescending(Record => Record.Score);

            return string.Join("\n", Matching.Take((int)Math.Min(uint.Parse(Form["NOR"]), 100)).Select(Record =>
                WebUtility.UrlEncode(Record.Nickname) + "&" + Record.Score + "&" + WebUtility.UrlEncode(Record.Value) + "&" + Record.Type + "&" +
                WebUtility.UrlEncode(Record.Time.ToString("o")) + "&" + Rank(Records, Record.Score, Lowest)));
        }

        /// <summary>
        /// The rank a score takes among the records: 1 + the number of records strictly better
        /// </summary>
        private static int Rank(List<Record> Records, uint Score, bool Lowest)
        {
            return 1 + Records.Count(Record => Lowest ? Record.Score < Score : Record.Score > Score);
        }

        /// <summary>
        /// Reads "type|value,type|value,..." into IDs
        /// </summary>
        private static List<Record> ParseIDs(string IDs)
        {
            return IDs.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(ID => ID.Split('|', 2))
                .Select(Parts => new Record { Type = uint.Parse(Parts[0]), Value = Parts[1] })
                .ToList();
        }
    }
}
