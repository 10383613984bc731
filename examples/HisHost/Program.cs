using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace HisHost
{
    /// <summary>
    /// Calls InsuService.Invoke for each request file, in order and in one process, as the HIS
    /// does, and prints each reply. A string "$N" in a request stands for the N-th reply of the
    /// run, "$N.path" for the token at that path in it.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            DordaVik.InsuService service = new DordaVik.InsuService();
            List<JToken> replies = new List<JToken>();
            foreach (string file in args)
            {
                JObject request = JObject.Parse(File.ReadAllText(file, Encoding.UTF8));
                PassBack(request, replies);
                string reply = service.Invoke(request.ToString());
                Console.WriteLine("== " + Path.GetFileName(file));
                Console.WriteLine(reply);
                try
                {
                    replies.Add(JToken.Parse(reply));
                }
                catch (Exception)
                {
                    replies.Add(new JValue(reply));
                }
            }
            return 0;
        }

        static void PassBack(JObject request, List<JToken> replies)
        {
            Regex reference = new Regex(@"^\$(\d+)(?:\.(.+))?$");
            foreach (JValue value in request.Descendants().OfType<JValue>().ToList())
            {
                Match m = value.Type == JTokenType.String ? reference.Match((string)value) : Match.Empty;
                if (!m.Success) continue;
                int n = int.Parse(m.Groups[1].Value);
                if (n < 1 || n > replies.Count) throw new ArgumentException("no reply " + value + " yet");
                JToken token = m.Groups[2].Success ? replies[n - 1].SelectToken(m.Groups[2].Value) : replies[n - 1];
                value.Replace(token == null ? JValue.CreateNull() : token.DeepClone());
            }
        }
    }
}
