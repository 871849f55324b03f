// Stand-in for Unity Gaming Services core (Unity.Services.Core): initialisation completes at once.
using System.Threading.Tasks;
using UnityEngine;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState { Uninitialized, Initialized }

    public class InitializationOptions
    {
        internal string environmentName;
    }

    public static class UnityServices
    {
        static UnityServices()
        {
            Host.Resetting += () =>
            {
                State = ServicesInitializationState.Uninitialized;
                ExternalUserId = null;
            };
        }

        public static ServicesInitializationState State { get; private set; }
        public static string ExternalUserId { get; set; }

        /// <summary>
        /// Initialization finishes synchronously and never passes through Unity's Initializing
        /// state; the options, environment name included, are ignored.
        /// </summary>
        public static Task InitializeAsync(InitializationOptions options)
        {
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        {
            self.environmentName = environmentName;
            return self;
        }
    }
}
