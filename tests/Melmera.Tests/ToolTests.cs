using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Melmera.Tests
{
    /// <summary>
    /// Records each state callback it receives as a "kind hash layer" string, so a test can check
    /// both the call order and the arguments passed through AnimationStateBehavior.
    /// </summary>
    public class Controller : MonoBehaviour, IAnimationController
    {
        public List<string> calls = new List<string>();
        public void OnStateEnter(AnimatorStateInfo stateInfo, int layerIndex) { calls.Add("enter " + stateInfo.fullPathHash + " " + layerIndex); }
        public void OnStateUpdate(AnimatorStateInfo stateInfo, int layerIndex) { calls.Add("update " + stateInfo.fullPathHash + " " + layerIndex); }
        public void OnStateExit(AnimatorStateInfo stateInfo, int layerIndex) { calls.Add("exit " + stateInfo.fullPathHash + " " + layerIndex); }
    }

    public class ToolTests : World
    {
        [Fact]
        public void ColourTweenPlaysOnAnImageSetsATextAtOnceAndTurnsOffWithNeither()
        {
            var image = new GameObject("image").AddComponent<Image>();
            // Fades the image's alpha from its default of 1 to 0 over one second.
            var tween = TweenColorUGUI.Begin(image.gameObject, 1f, new Color(1, 1, 1, 0));
            // 25 frames of 0.02 s is 0.5 s, half the duration, so alpha sits at 0.5 to three
            // places and the tween is still enabled.
            Run(25);
            Assert.Equal(0.5f, image.color.a, 3);
            Assert.True(tween.enabled);
            // 26 more frames bring the total to 1.02 s, past the end, so the colour must equal the
            // target exactly and the tween must have disabled itself.
            Run(26);
            Assert.Equal(new Color(1, 1, 1, 0), image.color);
            Assert.False(tween.enabled);

            var text = new GameObject("text").AddComponent<Text>();
            // A zero duration applies the colour at once and leaves the tween disabled, here on a
            // Text rather than an Image.
            Assert.False(TweenColorUGUI.Begin(text.gameObject, 0f, Color.green).enabled);
            Assert.Equal(Color.green, text.color);

            var bare = new GameObject("bare");
            // With neither an Image nor a Text, Begin throws, yet the next assertion shows a
            // TweenColorUGUI was already added and is disabled.
            Assert.Throws<NullReferenceException>(() => TweenColorUGUI.Begin(bare, 1f, Color.green));
            Assert.False(bare.GetComponent<TweenColorUGUI>().enabled);
        }

        [Fact]
        public void FillAndLightTweensEndOnTheirValueAndABeginAgainStartsFromTheCurrentOne()
        {
            var image = new GameObject("image").AddComponent<Image>();
            var fill = TweenFillUGUI.Begin(image.gameObject, 0.5f, 0.25f);
            // 26 frames is 0.52 s, past the 0.5 s duration, so fillAmount ends on exactly 0.25.
            Run(26);
            Assert.Equal(0.25f, image.fillAmount);
            // A second Begin on the same object returns the existing component and takes the
            // current fill, 0.25, as its new start.
            Assert.Same(fill, TweenFillUGUI.Begin(image.gameObject, 0.5f, 1f));
            Assert.Equal(0.25f, fill.from);
            image.fillAmount = 0.6f;
            // Both setters read the live fillAmount, so after the manual change to 0.6 the start
            // and the end both become 0.6.
            fill.SetStartToCurrentValue();
            fill.SetEndToCurrentValue();
            Assert.Equal(0.6f, fill.from);
            Assert.Equal(0.6f, fill.to);

            var light = new GameObject("light").AddComponent<Light>();
            var tween = TweenLight.Begin(light.gameObject, 0f, 3f);
            Assert.Equal(3f, light.intensity);
            Assert.False(tween.enabled);
        }

        [Fact]
        public void StateBehaviourPassesEveryStateEventToEveryController()
        {
            var go = new GameObject("animated");
            var animator = go.AddComponent<Animator>();
            var first = go.AddComponent<Controller>();
            var second = go.AddComponent<Controller>();
            var info = new AnimatorStateInfo { fullPathHash = 7 };
            var behaviour = new AnimationStateBehavior();
            behaviour.OnStateEnter(animator, info, 1);
            behaviour.OnStateUpdate(animator, info, 1);
            behaviour.OnStateExit(animator, info, 1);
            Assert.Equal(new[] { "enter 7 1", "update 7 1", "exit 7 1" }, first.calls);
            Assert.Equal(first.calls, second.calls);

            // An animator whose object has no controller must not make the behaviour throw.
            new AnimationStateBehavior().OnStateEnter(new GameObject("plain").AddComponent<Animator>(), info, 0);
        }

        /// <summary>
        /// Builds a TargetEnabled with its handle and flags written before it wakes, so it acts on
        /// them as soon as it is added.
        /// </summary>
        static GameObject Target(TargetEnabledHandle handle, bool android = false, bool debug = false)
        {
            var go = new GameObject("target");
            Add<TargetEnabled>(go, "m_handle", handle, "m_Android", android, "m_Debug", debug);
            return go;
        }

        [Fact]
        public void TargetEnabledDisablesOrDestroysWhereItsFlagIsOff()
        {
            // On Android, an object without the Android flag is disabled or destroyed according to
            // its handle, and setting the flag keeps it active.
            Application.platform = RuntimePlatform.Android;
            Assert.False(Target(TargetEnabledHandle.Disable).activeSelf);
            Assert.True(Target(TargetEnabledHandle.Disable, android: true).activeSelf);
            var destroyed = Target(TargetEnabledHandle.Destroy);
            // Destroy takes effect only after a frame, so one frame runs before the engine's ==
            // reports the object as null.
            Run(1);
            Assert.True(destroyed == null);

            // On a Linux player the default keeps the object active, and the debug flag is what
            // turns it off.
            Application.platform = RuntimePlatform.LinuxPlayer;
            Assert.True(Target(TargetEnabledHandle.Disable).activeSelf);
            Assert.False(Target(TargetEnabledHandle.Disable, debug: true).activeSelf);
        }

        [Fact]
        public void ParticlesAdvanceByUnscaledTimeOnlyWhilePaused()
        {
            var particles = new GameObject("particles").AddComponent<ParticleSystem>();
            particles.gameObject.AddComponent<UnscaledTimeParticle>();
            // At time scale zero the component advances the paused system itself: three frames of
            // 0.02 s give 0.06 s.
            Time.timeScale = 0f;
            Run(3);
            Assert.Equal(0.06f, particles.time, 4);
            Assert.True(particles.isPaused);
            // At normal scale it stops advancing and unpauses the system, so the time stays at
            // 0.06.
            Time.timeScale = 1f;
            Run(3);
            Assert.Equal(0.06f, particles.time, 4);
            Assert.False(particles.isPaused);
        }

        [Fact]
        public void WaitForUnscaledSecondsWaitsInRealTimeAtTimeScaleZero()
        {
            bool resumed = false;
            IEnumerator Wait()
            {
                yield return new WaitForUnscaledSeconds(0.5f);
                resumed = true;
            }
            Time.timeScale = 0f;
            new GameObject("host").AddComponent<Host>().StartCoroutine(Wait());
            // 24 frames is 0.48 s of real time, short of the 0.5 s wait, even though scaled time
            // is frozen.
            Run(24);
            Assert.False(resumed);
            // Two more frames reach 0.52 s and the coroutine resumes.
            Run(2);
            Assert.True(resumed);
        }

        [Fact]
        public void HelpersFireSafelyPrintCollectionsAndResetTransforms()
        {
            Action none = null;
            Action<int> one = null;
            Action<int, int> two = null;
            // Fire on a null delegate of each arity does nothing instead of throwing.
            none.Fire();
            one.Fire(1);
            two.Fire(1, 2);
            int sum = 0;
            none = () => sum += 1;
            one = x => sum += x;
            two = (x, y) => sum += x * y;
            none.Fire();
            one.Fire(10);
            two.Fire(10, 10);
            // 1 from the plain action, 10 from the one-argument action and 10 × 10 = 100 from the
            // two-argument action give 111.
            Assert.Equal(111, sum);

            // Arrays and lists print alike: each element prefixed by its bracketed index,
            // separated by commas, inside braces.
            Assert.Equal("{ [0]a, [1]b }", new[] { "a", "b" }.ToStringFull());
            Assert.Equal("{ [0]a, [1]b }", new List<string> { "a", "b" }.ToStringFull());
            // Passing true puts each element on its own line indented by three spaces, with each
            // brace on a line of its own.
            Assert.Equal("{\n   [0]a,\n   [1]b\n}", new[] { "a", "b" }.ToStringFull(true));
            Assert.Equal("{\n   [0]a,\n   [1]b\n}", new List<string> { "a", "b" }.ToStringFull(true));

            var t = new GameObject("moved").transform;
            t.localPosition = new Vector3(1, 2, 3);
            t.localRotation = Quaternion.Euler(10, 20, 30);
            t.localScale = new Vector3(2, 2, 2);
            // Reset brings local position to zero, rotation to identity and scale to one.
            t.Reset();
            Assert.Equal(Vector3.zero, t.localPosition);
            Assert.Equal(Vector3.zero, t.eulerAngles);
            Assert.Equal(Vector3.one, t.localScale);
        }
    }
}
