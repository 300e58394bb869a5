/*
 * Checks the camera behaviours by building GameObjects in code, giving fields by name and value,
 * advancing frames, and comparing transforms, camera sizes, material scales and recorded gizmo
 * calls. Followers settle toward a point rather than landing on it, so positions are compared
 * through Near, which accepts a small distance. The stub screen is 1920 by 1080. An orthographic
 * camera of the default size 5 therefore shows 5 * 16 / 9, about 8.89 units, to each side of
 * center and 5 units above and below.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Melmera.Tests
{
    public class CameraTests : World
    {
        /// <summary>
        /// Fails, with both vectors in the message, once their distance reaches the tolerance (0.01
        /// by default).
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);
        }

        static Camera Ortho(string name = "camera")
        {
            var camera = new GameObject(name).AddComponent<Camera>();
            camera.orthographic = true;
            return camera;
        }

        [Fact]
        public void SmoothFollowComesToRestBehindTheTargetsYawLookingAtItAndStopsWithoutTarget()
        {
            var target = new GameObject("target").transform;
            target.position = new Vector3(10, 0, 0);
            target.eulerAngles = new Vector3(0, 90, 0);
            var follow = Add<SmoothFollow>(new GameObject("camera"), "m_target", target);
            Run(600);
            // With yaw 90 the target's forward is +x. The rest point is 4 behind and 8 up: 10 - 4
            // = 6, giving (6, 8, 0). From there the camera looks along (4, -8, 0), normalized.
            Near(new Vector3(6, 8, 0), follow.transform.position);
            Near(new Vector3(4, -8, 0) * (1 / new Vector3(4, -8, 0).magnitude), follow.transform.forward);

            var lone = new GameObject("lone").AddComponent<SmoothFollow>();
            // A follower without a target turns itself off within a frame, and setting target
            // turns it on again at once.
            Run(1);
            Assert.False(lone.enabled);
            lone.target = target;
            Assert.True(lone.enabled);
        }

        [Fact]
        public void SmoothFollow2DFollowsAtOnceHoldsInsideTheMarginAndKeepsInsideTheLimit()
        {
            var target = new GameObject("target").transform;
            var directObject = new GameObject("direct");
            directObject.transform.position = new Vector3(0, 0, -10);
            // With smoothing off, this follower copies the target's x and y in one frame but keeps
            // its own z of -10.
            var direct = Add<Melmera.SmoothFollow2D>(directObject, "m_target", target, "m_smooth", false);
            var smooth = Add<Melmera.SmoothFollow2D>(new GameObject("smooth"), "m_target", target);
            target.position = new Vector3(3, 4, 0);
            Run(1);
            Assert.Equal(new Vector3(3, 4, -10), direct.transform.position);
            // The smooth follower covers 8 percent of the gap in one frame: (3, 4) * 0.08 = (0.24,
            // 0.32), with z staying 0.
            Assert.Equal(new Vector3(3 * 0.08f, 4 * 0.08f, 0), smooth.transform.position);

            // Half a unit on each axis lies inside the margin, so five frames leave the follower
            // where it was.
            target.position = smooth.transform.position + new Vector3(0.5f, -0.5f, 0);
            var held = smooth.transform.position;
            Run(5);
            Assert.Equal(held, smooth.transform.position);

            var camera = Ortho();
            var limit = new GameObject("limit").AddComponent<BoxCollider2D>();
            limit.size = new Vector2(40, 20);
            var limited = Add<Melmera.SmoothFollow2D>(new GameObject("limited"), "m_target", target, "m_smooth", false, "m_camera", camera);
            limited.SetCameraLimit(limit);
            target.position = new Vector3(100, -100, 0);
            Run(1);
            // The 40 by 20 box at the origin bounds the view to x from -20 to 20 and y from -10 to
            // 10. The far target pins the camera to the right and bottom edges: 20 - 8.89 = 11.11
            // and -10 + 5 = -5.
            Near(new Vector3(20 - 5 * 16f / 9, -10 + 5, 0), camera.transform.position);

            limited.isFollowing = false;
            target.position = Vector3.zero;
            Run(1);
            Near(new Vector3(20 - 5 * 16f / 9, -10 + 5, 0), camera.transform.position);
        }

        [Fact]
        public void PixelPerfectCameraSizesByHeightOrWidthAndLeavesPerspectiveAlone()
        {
            var camera = Ortho();
            var pixel = camera.gameObject.AddComponent<PixelPerfectCamera2D>();
            Assert.Equal(6.75f, pixel.scale);
            // Based on height, the scale is 6.75 and the size is 1080 / 2 / 6.75 = 80.
            Assert.Equal(80f, camera.orthographicSize);

            pixel.basedOn = PixelPerfectCamera2D.BasedOn.width;
            pixel.Resize();
            Assert.Equal(8f, pixel.scale);
            // Based on width, the scale is 8 and the size is 1920 / 2 / 8 / (16 / 9) = 67.5.
            Assert.Equal(1920f / 2 / 8 / (1920f / 1080), camera.orthographicSize, 3);

            var perspective = new GameObject("perspective").AddComponent<Camera>();
            perspective.gameObject.AddComponent<PixelPerfectCamera2D>();
            Assert.Equal(5f, perspective.orthographicSize);
        }

        [Fact]
        public void TiledBackgroundCoversTheScreenInWholeTilesOnlyUnderAPixelPerfectCamera()
        {
            var camera = Ortho();
            camera.gameObject.AddComponent<PixelPerfectCamera2D>();
            var background = new GameObject("background");
            var renderer = background.AddComponent<Renderer>();
            var tiled = Add<TiledBg2D>(background, "m_scaleHor", true, "m_scaleVer", true);
            Run(1);
            // A size of 80 shows 160 units high and about 284.4 wide. The expected scale reads as
            // 9 by 5 tiles of 32, with the width rounded up to whole tiles.
            Assert.Equal(new Vector3(9 * 32, 5 * 32, 1), background.transform.localScale);
            Assert.Equal(new Vector2(9, 5), renderer.sharedMaterial.mainTextureScale);

            UnityEngine.Object.Destroy(camera.gameObject);
            Run(1);
            // With the pixel perfect camera gone, Resize leaves the reset scale and texture scale
            // untouched.
            background.transform.localScale = Vector3.one;
            renderer.sharedMaterial.mainTextureScale = Vector2.one;
            tiled.Resize(1920, 1080);
            Assert.Equal(Vector3.one, background.transform.localScale);
            Assert.Equal(Vector2.one, renderer.sharedMaterial.mainTextureScale);
        }

        [Fact]
        public void BorderGizmoDrawsTheOrthographicRectangleOnly()
        {
            Application.isEditor = true;
            var camera = Ortho();
            camera.gameObject.AddComponent<CameraDrawBorder2D>();
            Run(2);
            var lines = Player.drawn.Where(d => d.kind == "Line").ToArray();
            Assert.Equal(4, lines.Length);
            Assert.All(lines, l => Assert.Equal(new Color(0.8f, 0.5f, 0.2f), l.color));
            Assert.All(lines.SelectMany(l => l.points), p =>
            {
                Assert.Equal(8.89f, Math.Abs(p.x), 2);
                Assert.Equal(5f, Math.Abs(p.y), 5);
            });
            // Four lines over four distinct corners at (±8.89, ±5) close the rectangle.
            // Player.drawn holds only the last frame's calls, as the empty check after the
            // perspective frame shows.
            Assert.Equal(4, lines.SelectMany(l => l.points).Distinct().Count());

            camera.orthographic = false;
            Run(1);
            Assert.Empty(Player.drawn);
        }
    }
}
