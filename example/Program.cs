// Does the engine's part for a short run of the toolkit: builds the scenes, runs the frames and
// prints what the scripts do. The engine itself is the stand-in in stubs/UnityEngine.
using System;
using Melmera;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main()
    {
        YWayPointFollow follower = null;
        CanvasGroup canvas = null;
        float progress = 0f;
        string shown = "";

        Player.AddScene("First", () =>
        {
            var definer = new GameObject("Way").AddComponent<YWayPointDefiner>();
            definer.wayPoints = new[] { Point(0, 0), Point(4, 0), Point(4, 4) };
            var go = new GameObject("Follower");
            follower = go.AddComponent<YWayPointFollow>();
            Player.Set(follower, "m_speed", 4f);
            Player.Set(follower, "m_wayPointDefiner", definer);
        });
        Player.AddScene("Second", () => new GameObject("Level 2"));
        Player.AddScene("SceneLoader", () =>
        {
            var go = new GameObject("Loader");
            canvas = go.AddComponent<CanvasGroup>();
            canvas.alpha = 0f;
            Player.Set(go.AddComponent<SceneLoaderTransitionFade>(), "m_duration", 0.25f);
            go.AddComponent<SceneLoader>().onUpdateLoader += p => progress = p;
        });

        SceneManager.LoadScene("First");
        FPSDisplay.Show(true);
        for (int frame = 1; frame <= 120; frame++)
        {
            Player.Frame(1f / 60);
            if (frame % 30 == 0)
                Console.WriteLine("follower at " + follower.transform.position + "  " + Player.drawn[0].text);
        }

        SceneLoader.LoadScene("Second", typeof(SceneLoaderTransitionFade));
        for (int frame = 0; frame < 2000 && SceneLoader.loading; frame++)
        {
            Player.Frame(1f / 60);
            string line = canvas == null ? shown : string.Format("loader progress {0:F1}  fade alpha {1:F1}", progress, canvas.alpha);
            if (line != shown) Console.WriteLine(shown = line);
        }
        Console.WriteLine("active scene: " + SceneManager.GetActiveScene().name);
    }

    static Transform Point(float x, float z)
    {
        var t = new GameObject("Point").transform;
        t.position = new Vector3(x, 0, z);
        return t;
    }
}
