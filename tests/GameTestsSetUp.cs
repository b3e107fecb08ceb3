using System;
using System.IO;
using NUnit.Framework;

namespace Game.Tests
{
    /// <summary>
    /// Points the engine stand-in's data folder (PlayerPrefs, temporaryCachePath) at a temp folder
    /// for the whole run, so the tests neither read nor change a real player's data, and removes it
    /// afterwards.
    /// </summary>
    [SetUpFixture]
    public class GameTestsSetUp
    {
        string dataPath;
        string oldValue;

        [OneTimeSetUp]
        public void SetDataPath()
        {
            oldValue = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataPath);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
        }

        [OneTimeTearDown]
        public void RemoveDataPath()
        {
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", oldValue);
            if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        }
    }
}
