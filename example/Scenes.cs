/*
 * Registers every scene with Host in build order, which gives TitleScene index 0, the six levels 1
 * to 6, ClearScene 7 and GameOverScene 8. Start registers one builder per scene and loads index 0.
 * Host calls a builder again on every load of its scene, so each load makes fresh objects.
 * Builders add components and fill the scripts' private fields through Host.Set, which finds a
 * field by name at any access and throws when the name is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The host's part: the scenes that Unity would load from its scene files, built in code in build
/// order, with each script's serialized fields set as the scene sets them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// All six levels share one builder, so they have the same layout; the tests walk this array to
    /// play them in turn.
    /// </summary>
    public static readonly string[] Levels = { "MainScene", "MainScene2", "MainScene3", "MainScene4", "MainScene5", "MainScene6" };

    /// <summary>
    /// A fresh start of the game: TitleScene is loaded and started.
    /// </summary>
    public static void Start() {
        // This must come before the label is made, because Reset sets Host.loaded to false, and
        // that is what keeps the next object out of every scene.
        Host.Reset();
        // Made before any scene loads, so it is an asset, as a prefab is, and never shown itself.
        var scoreLabel = new GameObject("Score").AddComponent<TextMeshProUGUI>().gameObject;
        Host.AddScene("TitleScene", Title);
        foreach (var level in Levels) {
            Host.AddScene(level, Level);
        }
        // The closure passes in the same label object on every load of ClearScene.
        Host.AddScene("ClearScene", () => Clear(scoreLabel));
        Host.AddScene("GameOverScene", () => new GameObject("GameOver").AddComponent<GameOverScript>());
        Host.LoadFirst();
    }

    private static void Title() {
        new GameObject("TitleMenu").AddComponent<TitleMenu>();
        new GameObject("ScoreManager").AddComponent<ScoreManager>();
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        // Children of the manager, so they are kept with it across loads.
        foreach (var source in new[] { "jump", "mouse", "gunpowder" }) {
            var audio = new GameObject(source);
            audio.transform.SetParent(sound.transform);
            // The manager's field has the same name as the source, and that object name is what
            // AudioSource.Play prints after the ♪ sign.
            Host.Set(sound, source, audio.AddComponent<AudioSource>());
        }
    }

    private static void Level() {
        var mouseObject = new GameObject("Mouse") { tag = "Mouse" };
        mouseObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        var live = new Sprite("live");
        mouseObject.AddComponent<SpriteRenderer>().sprite = live;
        var mouse = mouseObject.AddComponent<Mouse>();
        Host.Set(mouse, "liveSprite", live);
        Host.Set(mouse, "deadSprite", new Sprite("dead"));
        Host.Set(mouse, "jumpText", Label("JumpText"));
        Host.Set(mouse, "lifeText", Label("LifeText"));

        GameObject a = Star("A", -12f, -6f, mouse), b = Star("B", 12f, -6f, mouse), c = Star("C", 0f, 8f, mouse);
        // There are only two lines, AB and BC; A and C have no line between them.
        TrailController ab = Line(a, b), bc = Line(b, c);
        var trail = new Sprite("trail");
        // connectedStars and connectedTrails come from the same tuples, so entry i of one matches
        // entry i of the other; for example, B gets [A, C] and [AB, BC].
        Link(a, trail, (b, ab));
        Link(b, trail, (a, ab), (c, bc));
        Link(c, trail, (b, bc));

        var trails = new GameObject("TrailManager").AddComponent<TrailManager>();
        Host.Set(trails, "trails", new[] { ab, bc });
        Host.Set(trails, "trailSprite", trail);
        Host.Set(trails, "explodeSprite", new Sprite("explode"));
        Host.Set(trails, "trailContainer", new List<SpriteRenderer>());

        var timer = new GameObject("Timer").AddComponent<Timer>();
        Host.Set(timer, "timerText", Label("TimerText"));
        // The object is built active with its script and then switched off. Load and Frame start
        // only behaviours that are active in the hierarchy, so TimeOutScript's Start waits until
        // the object is shown, and Screen leaves the text out until then.
        var timeOut = Label("timeOutText", "TIME OUT! Press any key").gameObject;
        timeOut.AddComponent<TimeOutScript>();
        timeOut.SetActive(false);
        Host.Set(timer, "timeOutText", timeOut);

        new GameObject("PauseManager").AddComponent<PauseManager>();
        var hole = new GameObject("Blackhole");
        // This puts the hole below the AB line, which lies at y = -6.
        hole.transform.position = new Vector3(0f, -12f);
        hole.AddComponent<CircleCollider2D>().radius = 1f;
        hole.AddComponent<SpriteRenderer>().sprite = new Sprite("blackhole");
        hole.AddComponent<Blackhole>();
    }

    private static GameObject Star(string name, float x, float y, Mouse mouse) {
        // NameToLayer adds "Star" on first use, so every star shares one layer number.
        var star = new GameObject(name) { layer = LayerMask.NameToLayer("Star") };
        star.transform.position = new Vector3(x, y);
        star.AddComponent<CircleCollider2D>();
        star.AddComponent<SpriteRenderer>().sprite = new Sprite("star");
        var controller = star.AddComponent<StarController>();
        Host.Set(controller, "radius", 1.5f);
        Host.Set(controller, "mouse", mouse);
        return star;
    }

    /// <summary>
    /// A line drawn when the mouse flies between its stars: a thin box from centre to centre.
    /// </summary>
    private static TrailController Line(GameObject from, GameObject to) {
        Vector2 start = from.transform.position, end = to.transform.position;
        // For AB, along is (24, 0), so the line sits at (0, -6), turned 0°, 24 long. For BC, along
        // is (-12, 14), so the midpoint is (6, 1), the angle about 130.6° and the length √340 ≈
        // 18.44.
        Vector2 along = end - start;
        var line = new GameObject(from.name + to.name);
        line.transform.position = start + along * 0.5f;
        line.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(along.y, along.x) * Mathf.Rad2Deg);
        line.AddComponent<BoxCollider2D>().size = new Vector2((float)Math.Sqrt(along.x * along.x + along.y * along.y), 0.2f);
        // The renderer has no sprite, and Screen skips renderers without one, so the line stays
        // unlisted until a sprite is set.
        line.AddComponent<SpriteRenderer>();
        var controller = line.AddComponent<TrailController>();
        Host.Set(controller, "connectedStars", new[] { from, to });
        return controller;
    }

    private static void Link(GameObject star, Sprite trail, params (GameObject star, TrailController line)[] links) {
        var controller = star.GetComponent<StarController>();
        Host.Set(controller, "connectedStars", links.Select(link => link.star).ToArray());
        Host.Set(controller, "connectedTrails", links.Select(link => link.line.gameObject).ToArray());
        Host.Set(controller, "trailSprite", trail);
    }

    private static void Clear(GameObject scoreLabel) {
        var clear = new GameObject("Clear").AddComponent<ClearScript>();
        Host.Set(clear, "totalScoreText", Label("TotalScore"));
        Host.Set(clear, "highScoreText", Label("HighScore"));
        var scores = new GameObject("ShowScores").AddComponent<ShowScoresScript>();
        Host.Set(scores, "leftGroup", new GameObject("Left"));
        Host.Set(scores, "rightGroup", new GameObject("Right"));
        Host.Set(scores, "textPrefab", scoreLabel);
    }

    /// <summary>
    /// Screen skips empty text, so a label stays off the printed screen until something writes to
    /// it.
    /// </summary>
    private static TextMeshProUGUI Label(string name, string text = "") {
        var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }
}
