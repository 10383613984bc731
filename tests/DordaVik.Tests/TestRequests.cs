using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

// The library keeps one patient and one environment per process, as the HIS's loaded DLL does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DordaVik.Tests
{
    /// <summary>
    /// The example requests under examples/requests, and calls through InsuService.Invoke.
    /// </summary>
    static class TestRequests
    {
        static readonly string dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "examples", "requests"));

        /// <summary>Puts the sample card examples/cards/NAME.txt on the readers.</summary>
        public static void UseCard(string name)
        {
            Environment.SetEnvironmentVariable("CARD_FILE", Path.Combine(dir, "..", "cards", name + ".txt"));
        }

        public static JObject Load(string name)
        {
            return JObject.Parse(File.ReadAllText(Path.Combine(dir, name + ".json"), Encoding.UTF8));
        }

        public static JObject Invoke(JObject request)
        {
            try
            {
                return JObject.Parse(new InsuService().Invoke(request.ToString()));
            }
            finally
            {
                Cashier.CallEnded();
            }
        }
    }
}
