/*
 * Checks a set of small engine components against worked values by running them in a test host.
 * Every test starts with EngineSetup.Fresh, builds a geometry value or game objects, and moves
 * simulated time forward with EngineHost.RunFor or RunFrame. Time adds up across calls within a
 * test, so each later check builds on the earlier ones. Results are compared through the
 * AssertClose overloads, and the helper tests cover resource caching and an animation event
 * listener.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SmallComponentsTests
{
    /// <summary>
    /// Absolute tolerance on the length of the difference vector, so small errors on all three axes
    /// add up towards it.
    /// </summary>
    private const float Tolerance = 1e-3f;

    private static void AssertClose(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < Tolerance, "expected " + expected.x + "," + expected.y + "," + expected.z + " got " + actual.x + "," + actual.y + "," + actual.z);
    }

    private static void AssertClose(Color expected, Color actual)
    {
        // Precision 3 rounds both values to three decimals channel by channel, so a colour passes
        // only if every channel matches.
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
        Assert.Equal(expected.a, actual.a, 3);
    }

    // What the scene's serialized data would hold in a private field.
    private static void SetSerialized(object target, string field, object value)
    {
        // If the name is not a non-public instance field of the runtime type, GetField returns
        // null and SetValue throws, so a renamed field fails the test loudly.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    #region Geometry

    [Fact]
    public void ArcGivesThePointAtAFractionOfItsSweepAndItsLength()
    {
        EngineSetup.Fresh();
        // Centre (1, 1) and radius 2, sweeping 0 to 90 degrees: angle 0 lies straight above the
        // centre at (1, 3) and 90 lies to its left at (-1, 1), so at 45 degrees the point is (1 -
        // 2·sin45, 1 + 2·cos45). The length is 2 · π/2 = π.
        var arc = new Arc(new Vector3(1f, 1f, 0f), 2f, 0f, 90f);

        AssertClose(new Vector3(1f, 3f, 0f), arc.CalcPointOnArc(0f));
        AssertClose(new Vector3(1f - Mathf.Sqrt(2f), 1f + Mathf.Sqrt(2f), 0f), arc.CalcPointOnArc(0.5f));
        AssertClose(new Vector3(-1f, 1f, 0f), arc.CalcPointOnArc(1f));
        Assert.Equal(Mathf.PI, arc.CalcLength(), 4);
    }

    [Fact]
    public void ArcTakesTheShortWayRoundAndDrawsItsGizmoEndToEnd()
    {
        EngineSetup.Fresh();
        // From 350 to 10 degrees the short way is 20 degrees, so the end becomes 370 rather than
        // the sweep running backwards through 340 degrees. The midpoint is at 360, which is
        // straight up.
        var arc = new Arc(Vector3.zero, 1f, 350f, 10f);
        arc.UpdateToShortestArcForAngles();
        Assert.Equal(370f, arc.EndAngleDegrees, 3);
        Assert.Equal(20f * Mathf.PI / 180f, arc.CalcLength(), 4);
        AssertClose(Vector3.up, arc.CalcPointOnArc(0.5f));

        // Four segments make four lines, each starting where the last one ended.
        Arc.DrawArcGizmo(arc, Color.white, Color.black, 4f);
        var lines = Gizmos.Lines;
        Assert.Equal(4, lines.Count);
        AssertClose(arc.CalcPointOnArc(0f), lines[0].from);
        for (int i = 1; i < lines.Count; i++)
            AssertClose(lines[i - 1].to, lines[i].from);
        AssertClose(arc.CalcPointOnArc(1f), lines[3].to);
        // The first segment is a quarter of the way from white to black (0.75 grey), and the last
        // segment is fully black.
        AssertClose(new Color(0.75f, 0.75f, 0.75f, 1f), lines[0].color);
        AssertClose(Color.black, lines[3].color);
    }

    [Fact]
    public void Line2DFindsWhereTwoCrossingLinesMeet()
    {
        EngineSetup.Fresh();
        var a = new Line2D(new Vector2(0f, 0f), new Vector2(4f, 0f));
        var b = new Line2D(new Vector2(1f, -1f), new Vector2(1f, 3f));
        float time = -1f;

        // a runs from (0, 0) to (4, 0) and b is the vertical line x = 1, so they meet at a quarter
        // of a's length.
        Assert.True(Line2D.IntersectLine2D(a, b, ref time));
        Assert.Equal(0.25f, time, 4);
        Assert.Equal(1f, a.PositionAlong(time).x, 4);
        Assert.Equal(0f, a.PositionAlong(time).y, 4);
    }

    [Fact]
    public void Line2DSaysParallelLinesNeverMeetAndCrossingLinesAlwaysDo()
    {
        EngineSetup.Fresh();
        var a = new Line2D(new Vector2(0f, 0f), new Vector2(2f, 0f));
        float time = -1f;

        // The second line is parallel at y = 1, so no intersection is reported.
        Assert.False(Line2D.IntersectLine2D(a, new Line2D(new Vector2(0f, 1f), new Vector2(2f, 1f)), ref time));

        // The directions (2, 0) and (0.5, 1) have a dot product of exactly 1.
        Assert.True(Line2D.IntersectLine2D(a, new Line2D(new Vector2(0.5f, -0.5f), new Vector2(1f, 0.5f)), ref time));
        // The second line reaches y = 0 halfway along it, at x = 0.75, which is 0.375 of a's
        // length of 2.
        Assert.Equal(0.375f, time, 4);
    }

    [Fact]
    public void TriangleMeshBuildsItsFanAndDimsAndBrightens()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Beam");
        var fan = go.AddComponent<TriangleMesh>();
        go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
        go.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(1f, 0.5f, 0.25f, 1f));

        // Builds a fan with 10 vertices. Vertex 0 is the first point, and the others run between
        // the second and third points.
        fan.Set(new Vector3(0f, -3f, 0f), new Vector3(0f, 0f, 0f), new Vector3(2f, 0f, 0f), Color.green);
        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;
        Assert.Equal(10, vertices.Length);
        Assert.Equal(10, mesh.uv.Length);
        Assert.Equal(10, mesh.normals.Length);
        AssertClose(new Vector3(0f, -3f, 0f), vertices[0]);
        // Vertex 5 sits at (1, 0.4), above the straight midpoint (1, 0), so the edge bulges.
        // Vertex 9 stops short of x = 2.
        AssertClose(new Vector3(1f, 0.4f, 0f), vertices[5]);
        Assert.Equal(0f, vertices[9].z);
        Assert.True(vertices[9].x < 2f);
        int[] triangles = mesh.triangles;
        Assert.Equal(8 * 3, triangles.Length);
        // Eight triangles of three indices each, all sharing vertex 0. The last one closes on
        // vertices 8 and 9.
        Assert.Equal(new[] { 0, 8, 9 }, new[] { triangles[21], triangles[22], triangles[23] });
        // Set leaves the tint's RGB as it was, ignoring the green passed in, and sets its alpha to
        // 0.5.
        AssertClose(new Color(1f, 0.5f, 0.25f, 0.5f), go.GetComponent<Renderer>().material.GetColor("_TintColor"));

        // Dim drops the tint alpha to 0 and BrightenUp brings it back to 0.5. Hide and Show switch
        // only renderer.enabled.
        fan.Dim();
        AssertClose(new Color(1f, 0.5f, 0.25f, 0f), go.GetComponent<Renderer>().material.GetColor("_TintColor"));
        fan.BrightenUp();
        Assert.Equal(0.5f, go.GetComponent<Renderer>().material.GetColor("_TintColor").a);
        fan.Hide();
        Assert.False(go.GetComponent<Renderer>().enabled);
        fan.Show();
        Assert.True(go.GetComponent<Renderer>().enabled);
    }

    #endregion

    #region Over frames

    [Fact]
    public void ColourPulseCyclesBetweenItsColours()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Glow");
        var sprite = go.AddComponent<tk2dBaseSprite>();
        var pulse = go.AddComponent<SpriteColourPulse>();
        pulse.ColorFrom = Color.white;
        pulse.ColorTo = Color.black;
        // At speed π one cycle takes 2 s: ColorTo at 0.5 s, ColorFrom at 1.5 s, and ColorTo again
        // at 2.5 s.
        pulse.PulseSpeed = Mathf.PI;

        EngineHost.RunFor(0.5f);
        AssertClose(Color.black, sprite.color);
        EngineHost.RunFor(1f);
        AssertClose(Color.white, sprite.color);
        EngineHost.RunFor(1f);
        AssertClose(Color.black, sprite.color);
    }

    [Fact]
    public void ColourPulseToggleRestoresTheColourWhenStopped()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Button");
        var sprite = go.AddComponent<tk2dBaseSprite>();
        sprite.color = new Color(1f, 0f, 0f, 1f);
        var toggle = go.AddComponent<SpriteColourPulseToggle>();
        // The sprite reference is a private field that scene data would normally fill, so it is
        // set through reflection.
        SetSerialized(toggle, "SpriteInstance", sprite);
        toggle.ColorTo = Color.black;
        toggle.PulseSpeed = Mathf.PI;

        toggle.StartPulse();
        EngineHost.RunFor(0.5f);
        // Half a second in, the colour is halfway from the sprite's own red to ColorTo, even
        // though ColorFrom was never set.
        AssertClose(new Color(0.5f, 0f, 0f, 1f), sprite.color);

        // After stopping, further frames leave the colour at the red the sprite had before the
        // pulse started.
        toggle.StopPulse();
        EngineHost.RunFor(1f);
        AssertClose(new Color(1f, 0f, 0f, 1f), sprite.color);
    }

    [Fact]
    public void ColourPulseToggleRefusesToStartOnAnInactiveObject()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Button");
        var sprite = go.AddComponent<tk2dBaseSprite>();
        var toggle = go.AddComponent<SpriteColourPulseToggle>();
        SetSerialized(toggle, "SpriteInstance", sprite);
        toggle.ColorTo = Color.black;
        // StartPulse is called while the object is inactive. Activating it afterwards does not
        // start the pulse, so the sprite keeps its default white.
        go.SetActive(false);
        var log = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => log.Add(type + " " + text);
        // Captures log output so the test can check for exactly one warning with this exact text.
        Application.logMessageReceived += onLog;
        try
        {
            toggle.StartPulse();
            go.SetActive(true);
            EngineHost.RunFor(1f);
        }
        finally
        {
            // Unsubscribes even if an assertion inside throws, so later tests do not collect into
            // this list.
            Application.logMessageReceived -= onLog;
        }

        Assert.Equal(new[] { "Warning Unable to start pulse as gameobject is inactive" }, log);
        AssertClose(Color.white, sprite.color);
    }

    [Fact]
    public void ScalePulseCyclesItsScaleAndColour()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Marker");
        var sprite = go.AddComponent<tk2dBaseSprite>();
        var pulse = go.AddComponent<SpriteScaleColourPulse>();
        // With default settings the scale swings between 1 and 0.75 and the colour between ColorTo
        // and white over a 2 s cycle.
        pulse.ColorTo = Color.black;

        EngineHost.RunFor(0.5f);
        AssertClose(Vector3.one, sprite.scale);
        AssertClose(Color.black, sprite.color);
        EngineHost.RunFor(1f);
        AssertClose(Vector3.one * 0.75f, sprite.scale);
        AssertClose(Color.white, sprite.color);
        EngineHost.RunFor(1f);
        AssertClose(Vector3.one, sprite.scale);
    }

    [Fact]
    public void ScalePulseResetRestartsTheCycleFromNowAndRemoveOffsetReturnsToTheClock()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Marker");
        var sprite = go.AddComponent<tk2dBaseSprite>();
        var pulse = go.AddComponent<SpriteScaleColourPulse>();
        // At 1.5 s the default cycle is at its smallest scale, 0.75.
        EngineHost.RunFor(1.5f);

        // Reset restarts the phase from now, so the sprite shows the cycle's 0.75 state at once
        // and reaches 1 half a second later.
        pulse.Reset();
        AssertClose(Vector3.one * 0.75f, sprite.scale);
        EngineHost.RunFor(0.5f);
        AssertClose(Vector3.one, sprite.scale);

        // RemoveOffset puts the phase back on the total clock, which reaches 3 s after the next
        // RunFor. That is midway between the 2.5 s peak and the 3.5 s trough, giving 0.875.
        pulse.RemoveOffset();
        EngineHost.RunFor(1f);
        AssertClose(Vector3.one * 0.875f, sprite.scale);
    }

    [Fact]
    public void RotatorTurnsAtItsSpeed()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Radar");
        // The default speed turns the object 180 degrees per second about z.
        go.AddComponent<Rotator>();

        // At 0.5 s the up axis has turned 90 degrees counter-clockwise to -x. At 1.5 s it has
        // turned 270 degrees to +x, and forward stays unchanged.
        EngineHost.RunFor(0.5f);
        AssertClose(new Vector3(-1f, 0f, 0f), go.transform.rotation * Vector3.up);
        EngineHost.RunFor(1f);
        AssertClose(new Vector3(1f, 0f, 0f), go.transform.rotation * Vector3.up);
        AssertClose(Vector3.forward, go.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void TiltEffectEasesTowardTheDeviceTilt()
    {
        EngineSetup.Fresh();
        var background = new GameObject("Background");
        background.transform.position = new Vector3(10f, 0f, 0f);
        var layer = new GameObject("Stars");
        layer.transform.SetParent(background.transform);
        layer.transform.position = new Vector3(12f, 3f, 0f);
        var tilt = layer.AddComponent<ParallaxTiltEffect>();
        tilt.xDisplacement = 2f;
        // The layer starts at offset (2, 3) from its parent. With tilt (0.5, -1) and an x
        // displacement of 2, the target is 1 unit right and 1 unit down, at (13, 2).
        Input.acceleration = new Vector3(0.5f, -1f, 0f);

        // After one frame the layer has covered 0.3 of the 1-unit gap on each axis.
        EngineHost.RunFrame();
        AssertClose(new Vector3(12.3f, 2.7f, 0f), layer.transform.position);
        // After a further second it has reached the target. Zero tilt then eases it back to the
        // start.
        EngineHost.RunFor(1f);
        AssertClose(new Vector3(13f, 2f, 0f), layer.transform.position);

        Input.acceleration = Vector3.zero;
        EngineHost.RunFor(1f);
        AssertClose(new Vector3(12f, 3f, 0f), layer.transform.position);
    }

    [Fact]
    public void FinishedParticleSystemIsDestroyedAndOneWithoutASystemLivesOn()
    {
        EngineSetup.Fresh();
        var explosion = new GameObject("Explosion");
        // A duration of 1 s means the object should survive at 0.9 s and be gone by 1.1 s.
        explosion.AddComponent<ParticleSystem>().duration = 1f;
        explosion.AddComponent<ParticleSystemAutoDestroy>();
        var plain = new GameObject("Plain");
        plain.AddComponent<ParticleSystemAutoDestroy>();

        EngineHost.RunFor(0.9f);
        // Unity's bool conversion and its overloaded == null both treat a destroyed object as
        // missing.
        Assert.True(explosion);
        EngineHost.RunFor(0.2f);
        Assert.True(explosion == null);
        EngineHost.RunFor(5f);
        Assert.True(plain);
    }

    [Fact]
    public void SelfDestructDestroysItsObjectItsTimeAfterWaking()
    {
        EngineSetup.Fresh();
        var go = new GameObject("Flash");
        go.SetActive(false);
        // Added while inactive, so the inactive second does not count towards the 0.5 s.
        go.AddComponent<SelfDestruct>().Time = 0.5f;
        EngineHost.RunFor(1f);
        Assert.True(go);

        // The countdown starts on activation: the object is still alive at 0.4 s and gone by 0.6
        // s.
        go.SetActive(true);
        EngineHost.RunFor(0.4f);
        Assert.True(go);
        EngineHost.RunFor(0.2f);
        Assert.True(go == null);
    }

    #endregion

    #region Helpers

    [Fact]
    public void ResourcePoolLoadsOnceAndServesItAgain()
    {
        EngineSetup.Fresh();
        var pool = new ResourcePool();

        var first = pool.Load("Config") as TextAsset;
        Assert.NotNull(first);
        // The second Load returns the same cached object.
        Assert.Same(first, pool.Load("Config"));
        // In this host each Resources.Load gives a new instance, so the sameness above comes from
        // the pool's cache.
        Assert.NotSame(first, Resources.Load("Config"));
    }

    [Fact]
    public void ResourcePoolKeepsAMissAndClearForgetsEverything()
    {
        EngineSetup.Fresh();
        var pool = new ResourcePool();
        var first = pool.Load("Config");
        // A miss is cached as null, so registering the prefab later does not change what the pool
        // returns.
        Assert.Null(pool.Load("Popups/Late"));
        EngineHost.RegisterPrefab("Popups/Late", new GameObject("Late"));
        Assert.Null(pool.Load("Popups/Late"));

        pool.Clear();
        // Clear drops both hits and misses, so later loads go back to Resources and return new
        // objects.
        Assert.NotNull(pool.Load("Popups/Late"));
        Assert.NotSame(first, pool.Load("Config"));
    }

    [Fact]
    public void AnimatorListenerRaisesItsEndEventOnEndOnly()
    {
        EngineSetup.Fresh();
        var listener = new GameObject("Portrait").AddComponent<AnimatorListener>();
        // Sent before anyone subscribes, which must not throw.
        listener.SendAnimationEventMessage("end");
        int ended = 0;
        listener.OnAnimationEnd += () => ended++;

        listener.SendAnimationEventMessage("start");
        // The match is case-sensitive: only "end" raises OnAnimationEnd.
        listener.SendAnimationEventMessage("End");
        Assert.Equal(0, ended);
        listener.SendAnimationEventMessage("end");
        Assert.Equal(1, ended);
    }

    #endregion
}
