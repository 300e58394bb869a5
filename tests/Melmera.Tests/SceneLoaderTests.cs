/*
 * Drives SceneLoader through the stub build list: scenes A, B and C, plus a loader scene whose
 * builder adds a CanvasGroup, a 0.2-second fade and the loaders. A load passes through that loader
 * scene. Each test therefore waits for the loaders to appear or for SceneLoader.loading to clear,
 * then checks the active and loaded scenes. Events are hooked on the first loader only after its
 * scene is built, since it does not exist before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Melmera.Tests
{
    public class SceneLoaderTests : World
    {
        /// <summary>
        /// Set each time the loader scene is built; the fade test reads its alpha.
        /// </summary>
        CanvasGroup m_canvas;
        readonly List<SceneLoader> m_loaders = new List<SceneLoader>();

        /// <summary>Scenes A, B, C (build indices 0 to 2) and the loader scene, with as many loaders as asked.</summary>
        void Scenes(int loaders = 1)
        {
            foreach (var name in new[] { "A", "B", "C" })
                Player.AddScene(name, () => new GameObject(name));
            Player.AddScene("SceneLoader", () =>
            {
                var go = new GameObject("loader");
                m_canvas = go.AddComponent<CanvasGroup>();
                // The canvas starts clear, so both the fade to 1 and the fade back can be seen.
                m_canvas.alpha = 0f;
                Player.Set(go.AddComponent<SceneLoaderTransitionFade>(), "m_duration", 0.2f);
                m_loaders.Add(go.AddComponent<SceneLoader>());
                for (int i = 1; i < loaders; i++) m_loaders.Add(new GameObject("second").AddComponent<SceneLoader>());
            });
            SceneManager.LoadScene("A");
        }

        static void RunUntilLoaded() { RunUntil(() => !SceneLoader.loading); }

        [Fact]
        public void LoadByNameFadesOutUnloadsTheOldSceneAndActivatesTheTarget()
        {
            Scenes();
            var a = GameObject.FindObjectOfType<Transform>().gameObject;
            var progress = new List<float>();
            string unloaded = null;
            float alphaAtUnload = -1f;
            int finished = 0;

            SceneLoader.LoadScene("B", typeof(SceneLoaderTransitionFade));
            Assert.True(SceneLoader.loading);
            while (m_loaders.Count == 0) Player.Frame(0.02f);
            m_loaders[0].onWillUnloadLastScene += s => { unloaded = s.name; alphaAtUnload = m_canvas.alpha; };
            m_loaders[0].onUpdateLoader += progress.Add;
            m_loaders[0].onFinishTransitionEnd += () => finished++;
            RunUntilLoaded();

            Assert.Equal("A", unloaded);
            // The screen was fully faded out when the old scene went, and had faded back in by the
            // end.
            Assert.Equal(1f, alphaAtUnload);
            Assert.Equal(0f, m_canvas.alpha);
            Assert.Equal(1, finished);
            Assert.Equal(1f, progress[progress.Count - 1]);
            // Progress reports never fall.
            for (int i = 1; i < progress.Count; i++) Assert.True(progress[i] >= progress[i - 1]);
            Assert.Equal("B", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("A").IsValid());
            // The loader scene is unloaded as well, and A's object is destroyed.
            Assert.False(SceneManager.GetSceneByName(SceneLoader.loaderSceneName).IsValid());
            Assert.True(a == null);
            Assert.False(SceneLoader.hasInstance);
        }

        [Fact]
        public void LoadByIndexWithoutTransitionActivatesThatIndex()
        {
            Scenes();
            // Index 2 is C in the build list.
            SceneLoader.LoadScene(2);
            RunUntilLoaded();
            Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
            Assert.False(SceneManager.GetSceneByName("A").IsValid());
        }

        [Fact]
        public void ForceSetTargetRedirectsARunningLoadByNameOrIndex()
        {
            Scenes();
            SceneLoader.LoadScene("B");
            SceneLoader.ForceSetTarget("C");
            RunUntilLoaded();
            Assert.Equal("C", SceneManager.GetActiveScene().name);

            SceneLoader.LoadScene("B");
            // The target can also be redirected by index: 0 is A, and B is not left loaded.
            SceneLoader.ForceSetTarget(0);
            RunUntilLoaded();
            Assert.Equal("A", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("B").IsValid());
        }

        [Fact]
        public void RefusesTheLoaderSceneAnEmptyNameABadIndexAndASecondLoad()
        {
            Scenes();
            SceneLoader.LoadScene(SceneLoader.loaderSceneName);
            SceneLoader.LoadScene("");
            SceneLoader.LoadScene(4);
            SceneLoader.LoadScene(-1);
            // The loader scene, an empty name, index 4 (past the four built scenes) and a negative
            // index are each refused without starting a load.
            Assert.False(SceneLoader.loading);

            SceneLoader.LoadScene("B");
            // A second call while a load is running is ignored, so B wins.
            SceneLoader.LoadScene("C");
            RunUntilLoaded();
            Assert.Equal("B", SceneManager.GetActiveScene().name);
            Assert.False(SceneManager.GetSceneByName("C").IsValid());
        }

        [Fact]
        public void ASecondSingletonDestroysItsOwnGameObject()
        {
            Scenes(loaders: 2);
            SceneLoader.LoadScene("B");
            while (m_loaders.Count == 0) Player.Frame(0.02f);
            Player.Frame(0.02f);
            Assert.Same(m_loaders[0], SceneLoader.instance);
            // By the next frame the second loader has destroyed its own GameObject, while the
            // first stays the instance.
            Assert.True(m_loaders[1].gameObject == null);
            Assert.True(m_loaders[0] != null);
            RunUntilLoaded();
        }
    }
}
