using System;
using Quarelio.Unity.Injection;

namespace Game
{
    /// <summary>
    /// The game's service hook: the library calls OnServiceInit once its services are up.
    /// </summary>
    public class GameServices : IQuarelioServiceInjection
    {
        public static bool IsServiceInit { get; private set; }

        public void OnServiceInit()
        {
            IsServiceInit = true;
            Console.WriteLine("Game: services ready (OnServiceInit)");
        }
    }
}
