using System;
using Quarelio.Unity.Injection;

namespace Game
{
    /// <summary>
    /// The game's service hook: the library calls OnServiceInit once its services are up.
    /// </summary>
    public class GameServices : IQuarelioServiceInjection
    {
        public void OnServiceInit()
        {
            Console.WriteLine("Game: services ready (OnServiceInit)");
        }
    }
}
