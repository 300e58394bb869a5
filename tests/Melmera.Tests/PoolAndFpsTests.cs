/*
 * Checks GameObjectPool with a prefab that carries two poolable scripts, one on the AbsPoolableGO
 * base and one on the IPoolable interface. Their counters show that both scripts on an instance
 * hear each spawn and despawn. The FPS test runs steady 60 fps frames and reads the label that
 * FPSDisplay records through GUI.Label.
 */
using UnityEngine;
using Xunit;

namespace Melmera.Tests
{
    public class Bullet : AbsPoolableGO
    {
        public int spawned, despawned;
        public override void OnSpawn() { spawned++; }
        public override void OnDespawn() { despawned++; }
    }

    public class Trail : MonoBehaviour, IPoolable
    {
        public int spawned, despawned;
        public void OnSpawn() { spawned++; }
        public void OnDespawn() { despawned++; }
    }

    public class PoolAndFpsTests : World
    {
        [Fact]
        public void PoolMakesReusesAndDespawnsInstancesTellingEveryPoolableScript()
        {
            var prefabObject = new GameObject("bullet");
            prefabObject.SetActive(false);
            var prefab = prefabObject.AddComponent<Bullet>();
            prefabObject.AddComponent<Trail>();

            var a = GameObjectPool.Spawn(prefab, new Vector3(1, 0, 0), Quaternion.identity);
            var b = GameObjectPool.Spawn(prefab, new Vector3(2, 0, 0), Quaternion.identity);
            Assert.NotSame(a, b);
            Assert.True(a.activeSelf && b.activeSelf);
            Assert.Equal(new Vector3(2, 0, 0), b.transform.position);
            // Each new instance has heard one spawn, on both scripts.
            Assert.Equal(1, ((Bullet)a).spawned);
            Assert.Equal(1, a.GetComponent<Trail>().spawned);

            a.Despawn();
            Assert.False(a.activeSelf);
            Assert.Equal(1, a.GetComponent<Trail>().despawned);
            var c = GameObjectPool.Spawn(prefab, new Vector3(3, 0, 0), Quaternion.identity);
            // The despawned instance comes back instead of a new one, moved to the new position,
            // and its Trail has now heard two spawns.
            Assert.Same(a, c);
            Assert.Equal(new Vector3(3, 0, 0), c.transform.position);
            Assert.Equal(2, c.GetComponent<Trail>().spawned);

            GameObjectPool.DestroyAll(prefab);
            Assert.False(a.activeSelf || b.activeSelf);
            // DestroyAll despawns the instance still out and keeps it in the pool, since the next
            // Spawn returns b.
            Assert.Equal(1, ((Bullet)b).despawned);
            Assert.Same(b, GameObjectPool.Spawn(prefab, Vector3.zero, Quaternion.identity));
        }

        [Fact]
        public void FpsDisplayDrawsTheAverageInGreenAtTheBottomWhileShown()
        {
            Screen.SetResolution(1920, 1080, false);
            FPSDisplay.Show(true);
            Run(200, 1f / 60);

            var label = Assert.Single(Player.drawn);
            // Frames of 1/60 s average 60 fps, and 1000 / 60 = 16.67 ms.
            Assert.Equal("[fps: 60.00 ms:16.67]", label.text);
            Assert.Equal(Color.green, label.color);
            Assert.Equal(28, label.style.fontSize);
            // A label 28 pixels high along the bottom edge: 1080 - 28 = 1052.
            Assert.Equal(new Rect(0, 1052, 1920, 28), label.rect);

            FPSDisplay.Show(false);
            Run(1);
            Assert.Empty(Player.drawn);
        }
    }
}
