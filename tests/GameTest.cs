using System;
using System.IO;
using Example;
using Parse;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts as the start does: a fresh engine, persistent folder and Parse store, the
    /// hub booted and the start menu loaded.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "racing-test-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Output = new StringWriter();

        protected GameTest()
        {
            ParseServer.Reset();
            Boot.Start(DataPath, "http://127.0.0.1:9/");
            // The device signs in (on other threads) at start; no test begins with it half done.
            RunUntil(() => Modules.Module.Profile.Data != null);
        }

        /// <summary>A command as the start takes it; returns what it printed.</summary>
        protected string Run(string line)
        {
            Output.GetStringBuilder().Clear();
            Commands.Execute(line, Output);
            return Output.ToString();
        }

        /// <summary>A serialized field of a scene component, as the inspector holds it.</summary>
        protected static T Field<T>(object component, string name)
        {
            return (T)component.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic).GetValue(component);
        }

        /// <summary>Runs frames until the condition holds (Parse answers come from other threads).</summary>
        protected static void RunUntil(Func<bool> condition, int frames = 3000)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(condition(), "condition not met in " + frames + " frames");
        }

        public virtual void Dispose()
        {
            // Parse answers still on their way land in this test's store, not the next one's.
            for (int i = 0; i < 30; i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(2);
            }
            Engine.Reset();
            ParseServer.Reset();
            try { Directory.Delete(DataPath, true); } catch (IOException) { }
        }
    }
}
