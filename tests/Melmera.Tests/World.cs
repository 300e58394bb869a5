using System;
using System.Diagnostics;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Melmera.Tests
{
    /// <summary>A script to run coroutines on.</summary>
    public class Host : MonoBehaviour { }

    /// <summary>Resets the stand-in's world before each test.</summary>
    public abstract class World
    {
        protected World() { Player.Reset(); }

        protected static void Run(int frames, float dt = 0.02f)
        {
            for (int i = 0; i < frames; i++) Player.Frame(dt);
        }

        /// <summary>Adds a component with its serialized fields set before Awake, as scene data would.</summary>
        protected static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) Player.Set(c, (string)fields[i], fields[i + 1]);
            go.SetActive(active);
            return c;
        }

        /// <summary>
        /// Runs frames of 0.02 s until done, for up to the given number of frames and ten seconds of
        /// real time, sleeping between frames when work goes on outside the frame loop.
        /// </summary>
        protected static void RunUntil(Func<bool> done, int frames = 2000, int sleepMilliseconds = 0)
        {
            var clock = Stopwatch.StartNew();
            for (int i = 0; i < frames && !done() && clock.Elapsed.TotalSeconds < 10; i++)
            {
                Player.Frame(0.02f);
                System.Threading.Thread.Sleep(sleepMilliseconds);
            }
            Assert.True(done());
        }

        protected static Transform Point(float x, float y, float z)
        {
            var t = new GameObject("point").transform;
            t.position = new Vector3(x, y, z);
            return t;
        }
    }
}
