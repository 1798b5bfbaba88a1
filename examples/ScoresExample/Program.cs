using System;
using JALMEZA.Gaming;

namespace ScoresExample
{
    /// <summary>
    /// What a game does with the library: submits a score, lists the scoreboard and asks for the score's rank.
    /// Usage: ScoresExample NICKNAME SCORE
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Nickname = args[0];
            uint Score = uint.Parse(args[1]);

            // Initialise comes first. The device ID given here is filed with every Submit,
            // alongside any IDs passed to it.
            Scores.Initialise("example-app", "example-device");

            // The device ID is always submitted, so even with no extra IDs this prints one line
            // for it.
            foreach (Scores.SubmitResult Result in Scores.Submit(Nickname, Score, new Scores.RecordID[] { }))
                Console.WriteLine("Submitted under " + Result.ID.Type + " " + Result.ID.Value + ": " + (Result.Successed ? "OK" : "failed"));

            foreach (Scores.Record Record in Scores.RequestByType(Scores.RecordIDTypes.All))
                Console.WriteLine(Record.Rank + ". " + Record.Nickname + " " + Record.Score + " (" + Record.ID.Type + " " + Record.ID.Value + ", " + Record.Time + ")");

            // The rank is 0 when the service can't be reached or answers with an error.
            Console.WriteLine("Rank of " + Score + ": " + Scores.RequestRank(Score));
        }
    }
}
