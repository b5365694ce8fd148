using System;
using Quarelio.Unity;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The host's part: starts the app, runs frames until the work is done, then ends.
    /// With a URL argument it fetches that URL through ModuleHandler.Web and prints the result.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var app = QuarelioApplication.Instance;
            EngineLoop.Tick();

            if (args.Length > 0)
            {
                bool done = false;
                ModuleHandler.Web.SendUrl(args[0], (result, content) =>
                {
                    Console.WriteLine("Status: " + result.statusCode + (result.error == null ? "" : " " + result.error));
                    Console.WriteLine(content);
                    done = true;
                }, null);
                if (!EngineLoop.RunUntil(() => done, 3000)) Console.WriteLine("No answer from " + args[0]);
            }
            return 0;
        }
    }
}
