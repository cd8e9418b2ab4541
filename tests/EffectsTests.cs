/*
 * Exercises decorations, lights, fake shadows, particle and pool cleanup, buildings, debug
 * cameras, scene tools and the Helper math and sound methods. Each test builds objects, advances
 * simulated time with Engine.Run or Engine.Step, and then asserts on transforms, renderers, pools
 * or logs. Build creates a named object, places it, adds one component and applies a setup
 * callback, all inside one Engine.Build call. Tests that need the camera, the player or the shot
 * pools load the Game scene first and reach them through Linker. One test sets Time.timeScale to 0
 * and puts it back to 1 before it finishes.
 */
using System.Collections.Generic;
using System.Linq;
using BrateLor.ParticleSystems;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static SceneKit;

/// <summary>Decorations, effects, buildings, debug tools and Helper.</summary>
public class EffectsTests : GameTest
{
    // As a scene holds it: Awake runs after set.
    private static T Build<T>(string name, System.Action<T> set = null, Vector3 at = default(Vector3)) where T : Component
    {
        // c stays null until the closure runs, so the return relies on Engine.Build having run the
        // action by the time it returns.
        T c = null;
        // The position is set before AddComponent, so the new component already sees its final
        // position.
        Engine.Build(() => { var go = Make(name); go.transform.position = at; c = go.AddComponent<T>(); set?.Invoke(c); });
        return c;
    }

    private static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    /// <summary>
    /// The range is inclusive on both ends; with the default tolerance, 90 accepts any value from
    /// 89.99 to 90.01.
    /// </summary>
    private static void Near(float expected, float actual, float tolerance = 0.01f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
    /// <summary>
    /// Compares the length of the difference strictly against the tolerance and prints both vectors
    /// when it fails.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) => Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual);

    [Fact]
    public void DecorationsSpinBobAndFaceTheCamera()
    {
        Engine.LoadScene("Game");
        // rotVector (0, 90, 0) is expected to give a yaw of 90 after one second of Run.
        var rotator = Build<Rotator>("Rotator", r => r.rotVector = V(0f, 90f, 0f));
        // With _rotationSpeed 50, the roll is expected to be 50 degrees after one second, within 1
        // degree.
        var quad = Build<LightQuad>("LightQuad", q => Set(q, "_rotationSpeed", 50f), V(10f, 1.7f, 10f));
        var boat = Build<Boat>("Boat", null, V(0f, 2f, 30f));
        Engine.Run(1f);
        Near(90f, rotator.transform.eulerAngles.y);
        var away = quad.transform.position - Linker.CameraTransform.position;
        // Both directions are flattened onto the ground plane, so the quad must face away from the
        // camera horizontally whatever their height difference.
        Near(V(away.x, 0f, away.z).normalized, Vector3.ProjectOnPlane(quad.transform.forward, Vector3.up).normalized);
        Near(50f, quad.transform.eulerAngles.z, 1f);
        // The expected bob is 2 + 0.2·sin(t); at t = 1 that gives about 2.168.
        Near(2f + 0.2f * Mathf.Sin(Time.time), boat.transform.position.y);
        // DeltaAngle maps eulerAngles.z from 0..360 into -180..180, so a roll of 357 compares as
        // -3 against 3·sin(t + 1.5).
        Near(3f * Mathf.Sin(Time.time + 1.5f), Mathf.DeltaAngle(0f, boat.transform.eulerAngles.z));
    }

    [Fact]
    public void LightsRotateAfterTheirStartTimeAndFlickerEveryTime()
    {
        // The Rotate trigger is checked as still unset at loop index 23 and as set after all 50
        // steps, which brackets startTime 0.5.
        var anim = Build<LightRotator>("LightRotator", r => { r.gameObject.AddComponent<Animator>(); r.startTime = 0.5f; }).GetComponent<Animator>();
        var light = Build<WFX_LightFlicker>("Flicker", f => f.time = 0.1f).GetComponent<Light>();
        var states = new List<bool>();
        // One light state is sampled per step so that the toggles can be counted afterwards.
        for (int i = 0; i < 50; i++) { Engine.Step(); states.Add(light.enabled); if (i == 23) Assert.False(anim.IsTriggerSet("Rotate")); }
        Assert.True(anim.IsTriggerSet("Rotate"));
        // Zip pairs each sample with the next one, so the count is the number of on/off changes;
        // with time 0.1, 9 or 10 of them are accepted.
        Assert.InRange(states.Zip(states.Skip(1), (a, b) => a != b).Count(c => c), 9, 10);
    }

    [Fact]
    public void FakeShadowHidesWhenTiltedOrLiftedAndShowsAgain()
    {
        // The 20×20 box is 1 unit thick and centred at the origin, so its top is at y 0.5 and it
        // covers x -10..10.
        Make("Ground").AddComponent<BoxCollider>().size = V(20f, 1f, 20f);
        var shadow = Build<FakeShadowScript>("Shadow", s => s.gameObject.AddComponent<MeshRenderer>(), V(0f, 0.6f, 0f));
        var seen = new List<bool>();
        // Each case is x, height and roll: 0.9 high is hidden, 0.6 is shown, a roll of 15 or -15
        // is hidden while -5 stays shown, and x 30 lies beyond the ground and is hidden.
        foreach (var (x, y, tilt) in new[] { (0f, 0.9f, 0f), (0f, 0.6f, 0f), (0f, 0.6f, 15f), (0f, 0.6f, -5f), (0f, 0.6f, -15f), (30f, 0.6f, 0f) })
        {
            shadow.transform.position = V(x, y, 0f);
            shadow.transform.eulerAngles = V(0f, 0f, tilt);
            // One step per pose lets the script re-check its renderer before the state is read.
            Engine.Step();
            seen.Add(shadow.GetComponent<Renderer>().enabled);
        }
        Assert.Equal(new[] { false, true, false, true, false, false }, seen);
    }

    [Fact]
    public void BrateLorHelpersNoiseTrailsSortingUnscaledParticlesAndTimedDestroy()
    {
        var noise = new PerlinNoiseXYZ { x = new PerlinNoise { frequency = 3f }, y = new PerlinNoise(), z = new PerlinNoise(), frequencyScale = 2f, amplitudeScale = 2f };
        // init is called before any sample is read.
        noise.init();
        var trails = Build<TrailRenderers>("Trails", t =>
        {
            t.gameObject.AddComponent<TrailRenderer>();
            Make("On", t.transform).AddComponent<TrailRenderer>();
            // The third argument creates Off inactive; it still gets a TrailRenderer so the search
            // can check that it is left alone.
            Make("Off", t.transform, false).AddComponent<TrailRenderer>();
        });
        var order = Build<RendererSortingOrder>("Sorted", r => { r.gameObject.AddComponent<MeshRenderer>(); r.sortingOrder = 7; });
        var sparks = Build<IgnoreTimeScale>("Effect", e => Make("Sparks", e.transform).AddComponent<ParticleSystem>()).GetComponentInChildren<ParticleSystem>();
        var timed = Build<DestroyAfterTime>("Timed", d => d.time = 1f);
        Engine.Run(0.5f);
        // The expected value treats 0.5 s with frequencyScale 2 as sample position 1 on each axis,
        // then multiplies by amplitudeScale 2.
        Assert.Equal(V(noise.x.getValue(1f), noise.y.getValue(1f), noise.z.getValue(1f)) * 2f, noise.xyz);
        Assert.NotEqual(noise.x.getValue(0f), noise.y.getValue(0f));
        trails.setAutoDestruct(true);
        // GetComponentsInChildren(true) includes the inactive Off child, so the order is root, On,
        // Off, and only the active two get autodestruct.
        Assert.Equal(new[] { true, true, false }, trails.GetComponentsInChildren<TrailRenderer>(true).Select(t => t.autodestruct));
        Assert.Equal(7, order.GetComponent<Renderer>().sortingOrder);
        // With scaled time frozen, only components that advance on unscaled time move during the
        // next Run.
        Time.timeScale = 0f;
        Engine.Run(1f);
        // 1.5 is the 0.5 s already run plus this 1 s of unscaled time, so the particle system must
        // keep playing while timeScale is 0.
        Near(1.5f, sparks.time, 0.03f);
        // Unity's object-to-bool conversion turns false after destruction, so the 1 s timer has
        // not fired while scaled time stood at 0.5.
        Assert.True(timed);
        Time.timeScale = 1f;
        // Another 0.6 scaled seconds brings the total to 1.1, past the 1 s timer, and the sparks
        // are expected to have finished by then.
        Engine.Run(0.6f);
        Assert.True(!timed && !sparks.IsAlive());
    }

    [Fact]
    public void EffectsCleanUpAfterTheirParticlesOrTimeAndTapsHide()
    {
        Engine.LoadScene("Game");
        // The effect is taken out of the pool before it is activated, and the pool list is read
        // through reflection.
        var hit = Linker.ShotEffectsPool.GetObjectFromPool();
        var pool = Get<List<GameObject>>(Linker.ShotEffectsPool, "_pool");
        var boom = Build<CFX_AutoDestructShuriken>("Boom").gameObject;
        var smoke = Build<CFX_AutoDestructShuriken>("Smoke", s => s.OnlyDeactivate = true).gameObject;
        var timer = Build<DisableTimer>("Timer", d => Set(d, "_timeToDisable", 1f)).gameObject;
        var tip = Build<TapToHide>("Tip").gameObject;
        // A pointer-down on the tip is expected to deactivate it.
        EventSystem.PointerDown(tip);
        hit.SetActive(true);
        Engine.Run(1.9f);
        // At 1.9 s only the timer (1 s) and the tapped tip have turned off; the shuriken effects
        // and the pooled hit are still running.
        Assert.True(!tip.activeSelf && boom && smoke.activeSelf && hit.activeSelf && !timer.activeSelf);
        Assert.DoesNotContain(hit, pool);
        timer.SetActive(true);
        Engine.Run(0.5f);
        Assert.True(boom && smoke.activeSelf);
        // Remove returning true shows the hit is back in the pool by 2.4 s; taking it out again
        // lets the last check detect a second return.
        Assert.True(pool.Remove(hit));
        Engine.Run(0.2f);
        // Between 2.4 and 2.6 s Boom is destroyed, while Smoke, with OnlyDeactivate, only
        // deactivates. The timer has been active for just 0.7 s since it was switched back on.
        Assert.True(!boom && smoke && !smoke.activeSelf && !hit.activeSelf && timer.activeSelf);
        smoke.SetActive(true);
        hit.SetActive(true);
        Engine.Run(1.5f);
        // At 2.2 s after it was switched back on, the timer has passed its 1 s and turned off
        // again.
        Assert.True(smoke.activeSelf && hit.activeSelf && !timer.activeSelf);
        Engine.Run(1f);
        // 2.5 s after restarting, both effects have ended and the hit has been returned to the
        // pool once more.
        Assert.True(!smoke.activeSelf && !hit.activeSelf && pool.Remove(hit));
    }

    [Fact]
    public void AnUntaggedBodySparesABuildingAndSetCollidersStopsGravity()
    {
        Engine.LoadScene("Game");
        // Each building is a 4×10×4 collider centred at height 5, with the normal child active and
        // the destroyed child inactive.
        BuildingDestroy Building(float x) => Build<BuildingDestroy>("Building", b =>
        {
            b.gameObject.AddComponent<BoxCollider>().size = V(4f, 10f, 4f);
            b.normalBuilding = Make("Normal", b.transform);
            b.destroyedBuilding = Make("Destroyed", b.transform, false);
        }, V(x, 5f, 10f));
        var spared = Building(0f);
        // The ball has no tag, no gravity and a speed of 20 along +z, so within one second it
        // reaches the building face at z 8.
        var ball = Make("Ball");
        ball.transform.position = V(0f, 1f, 0f);
        ball.AddComponent<SphereCollider>().radius = 0.2f;
        var body = ball.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.velocity = V(0f, 0f, 20f);
        Engine.Run(1f);
        // The ball stopping short of z 10 shows that it hit the collider, yet the building kept
        // its normal state.
        Assert.True(!spared.destroyedBuilding.activeSelf && spared.normalBuilding.activeSelf && ball.transform.position.z < 10f);
        // The Rigidbodies are added after the check, so that both buildings have bodies when
        // SetColliders is called on only one of them.
        var bodies = new[] { spared, Building(10f) }.Select(b => b.gameObject.AddComponent<Rigidbody>()).ToArray();
        spared.SetColliders();
        Assert.All(bodies, b => Assert.False(b.useGravity));
    }

    [Fact]
    public void DebugCamerasFlyWithAxesAndKeysLookAndThrowTheSphere()
    {
        // The prefab's mass of 2 is set so that the thrown clone can be found later by its
        // Rigidbody.
        var sphere = Engine.Prefab("Sphere", g => { g.AddComponent<SphereCollider>(); g.AddComponent<Rigidbody>().mass = 2f; });
        var free = Build<FreeCamera>("FreeCamera", f => f.sphere = sphere).transform;
        var temp = Build<TempCameraMove>("TempCamera").transform;
        Input.SetAxis("Vertical", 1f);
        Input.SetAxis("Jump", 1f);
        Input.PressKey(KeyCode.W);
        Engine.Run(0.5f);
        // Over 0.5 s the free camera rises 5 and moves 5 forward, which is 10 units per second on
        // each axis. The temp camera covers 100 on W, which is 200 per second.
        Near(V(0f, 5f, 5f), free.position);
        Near(V(0f, 0f, 100f), temp.position, 0.1f);
        Input.SetAxis("Jump", 0f);
        Input.ReleaseKey(KeyCode.W);
        // Holding LeftShift turns the next 0.5 s into 20 units of forward travel, 40 per second.
        // With Jump released the height stays at 5, and the arrows turn the temp camera.
        foreach (var key in new[] { KeyCode.LeftShift, KeyCode.RightArrow, KeyCode.UpArrow }) Input.PressKey(key);
        Engine.Run(0.5f);
        Near(V(0f, 5f, 25f), free.position);
        // The arrow keys are expected to have turned the temp camera -20 in pitch and 20 in yaw
        // over 0.5 s, with no movement because W is released.
        Assert.True(Quaternion.Angle(Quaternion.Euler(-20f, 20f, 0f), temp.rotation) < 0.1f);
        foreach (var (axis, v) in new[] { ("Vertical", 0f), ("Mouse X", 1f), ("Mouse Y", 1f) }) Input.SetAxis(axis, v);
        Engine.Step(2);
        Input.PressKey(KeyCode.Mouse0);
        Engine.Step();
        // Three steps with both mouse axes at 1 give -15 pitch and 15 yaw, 5 degrees per step,
        // with positive Mouse Y tilting upward.
        Assert.True(Quaternion.Angle(Quaternion.Euler(-15f, 15f, 0f), free.rotation) < 0.01f);
        var ball = Find<Rigidbody>("Sphere(Clone)");
        Near(free.position, ball.position);
        // The clone is expected at the camera's position, thrown along its forward direction at 50
        // units per second.
        Near(free.forward * 50f, ball.velocity);
    }

    [Fact]
    public void ToolsLogBoundsFeedTheMirrorTextureAndPaintCarsByIndex()
    {
        // The logged pair "2", "3" matches the x and y scale given to the renderer.
        Build<Bound>("Bound", b => b.gameObject.AddComponent<MeshRenderer>().transform.localScale = V(2f, 3f, 1f));
        Build<MirrorReflection>("Mirror", m => m.gameObject.AddComponent<MeshRenderer>());
        var cam = Build<ReflectionCameraControl>("ReflectionCamera", r => r.gameObject.AddComponent<Camera>()).GetComponent<Camera>();
        var paint = new Material((Shader)null) { name = "paint" };
        var car = Build<CarPainterScript>("Car", c =>
        {
            c.MeshToBePainted = Make("Mesh", c.transform).AddComponent<MeshRenderer>();
            c.MeshToBePainted.materials = new[] { paint, new Material((Shader)null) { name = "body" } };
        });
        Engine.Step();
        Assert.Equal(new[] { "2", "3" }, Engine.Log.Skip(Engine.Log.IndexOf("2")).Take(2));
        // After one step, the reflection camera is expected to render into the mirror's static
        // texture and to have left culling inversion off.
        Assert.True(cam.targetTexture != null && cam.targetTexture == MirrorReflection.m_ReflectionTexture && !GL.invertCulling);
        // Index 2 is expected to tint the first material (7, 88, 88)/255 and set its _ReflectColor
        // to (14, 161, 161)/255.
        car.SetColor(2);
        var mats = car.MeshToBePainted.materials;
        Assert.Equal(new Color(7 / 255f, 88 / 255f, 88 / 255f), mats[0].color);
        Assert.Equal(new Color(14 / 255f, 161 / 255f, 161 / 255f), mats[0].GetColor("_ReflectColor"));
        // Renderer.materials hands back instances, so the original paint material stays white and
        // the second slot keeps its name.
        Assert.True(mats[1].name == "body" && paint.color == Color.white);
    }

    [Fact]
    public void HelperComputesAnglesAndVectorsAndPlaysSoundsUnderTheMainCamera()
    {
        // A positive angle turns counter-clockwise: right turned by 90 gives up.
        Near(Vector2.up, Helper.RotateVector(Vector2.right, 90f));
        Near(new Vector2(-2f, 0f), Helper.AngleVec(180f, 2f));
        // Ortho maps (x, y) to (-y, x), so (1, 2) becomes (-2, 1).
        Assert.Equal(new Vector2(-2f, 1f), Helper.Ortho(new Vector2(1f, 2f)));
        Assert.Equal(new[] { 1f, -1f }, new[] { Helper.Cross(Vector2.right, Vector2.up), Helper.Cross(Vector2.up, Vector2.right) });
        // Up lies at 90 degrees, so an offset of 45 gives a z rotation of 135.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, 135f), Helper.RotateTo(Vector2.up, 45f)) < 0.01f);
        var r = Enumerable.Range(0, 100).Select(i => Helper.crnd()).ToArray();
        // With 100 samples, both ends of the -0.5..0.5 range are expected to be reached beyond
        // ±0.4.
        Assert.True(r.Min() is >= -0.5f and < -0.4f && r.Max() is > 0.4f and <= 0.5f);
        Near(1f, Helper.rndVec().magnitude);
        float ang = 350f;
        Helper.RotToTar(ref ang, 10f, 15f);
        // From 350 toward 10 with a step of 15, the short way is forward, so the angle goes past
        // 360 to 365 and does not drop back toward 10.
        Assert.Equal(365f, ang);
        Helper.RotToTar(ref ang, 10f, 15f);
        // 365 is within 15 of 10 modulo 360, so the second call lands exactly on the target.
        Assert.Equal(10f, ang);

        // An object named MainCamera at (1, 1, 1) serves as the parent and the position for the
        // sound.
        var cam = Make("MainCamera").transform;
        cam.position = Vector3.one;
        var clip = AudioClip.Create("Bang", 1f);
        var sound = Helper.PlaySound(clip, 0.5f);
        var source = sound.GetComponent<AudioSource>();
        Assert.True(source.isPlaying && source.clip == clip && source.volume == 0.5f && sound.transform.parent == cam && sound.transform.position == cam.position);
        Engine.Run(1.04f);
        // The one-second clip has stopped by 1.04 s, but its object still exists.
        Assert.True(sound && !source.isPlaying);
        Engine.Run(0.1f);
        // A further 0.1 s passes the point at which the sound object destroys itself.
        Assert.False(sound);
        var stopped = Helper.PlaySound(clip, 1f);
        Engine.Step();
        Helper.StopSound(stopped);
        Assert.False(stopped.GetComponent<AudioSource>().isPlaying);
    }
}
