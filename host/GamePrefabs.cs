using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Vehicles.Car;
using static SceneKit;

/// <summary>
/// The prefabs and pools that the Game scene's objects hand to a job, with the components that the
/// scripts use on them: soldiers, citizens, cars, money, quest markers and the rifles' shots.
/// </summary>
public static class GamePrefabs
{
    /// <summary>A pullable soldier: body, agent (on once landed), animation, ragdoll, damage, sound and a rifle.</summary>
    public static void Enemy(GameObject g)
    {
        g.layer = LayerMask.NameToLayer("Pull");
        Add(g, typeof(Rigidbody), typeof(Animator), typeof(NpcAnimatorController), typeof(EnemyDescentController), typeof(RagdollController), typeof(NpcDamageController));
        g.AddComponent<CapsuleCollider>().center = Vector3.up;
        g.AddComponent<NavMeshAgent>().enabled = false;
        Sound(g, SoundManager.SoundName.EnemyDead);
        g.AddComponent<EnemyManager>();
        var rifle = Make("Rifle", g.transform);
        rifle.transform.localPosition = new Vector3(0f, 1.4f, 0.5f);
        Sound(rifle, SoundManager.SoundName.LaserRifleShot);
        Set(rifle.AddComponent<Rifle>(), "ShotOriginPoint", rifle.transform);
    }

    /// <summary>A citizen (pullable, tagged NPC) on a kinematic body, with agent, animation, ragdoll hips, scream and damage.</summary>
    public static void Citizen(GameObject g)
    {
        g.layer = GameHost.Params.PullLayerIndex;
        g.tag = GameHost.Params.NpcTag;
        g.AddComponent<Rigidbody>().isKinematic = true;
        g.AddComponent<CapsuleCollider>().center = Vector3.up;
        Add(g, typeof(Animator), typeof(NavMeshAgent), typeof(RagdollController), typeof(CitizenAnimatorController));
        Sound(g, SoundManager.SoundName.PanicScream);
        Set(g.AddComponent<NpcDamageController>(), "_isCitizen", true);
        g.AddComponent<CitizenEntity>();
        Make("Hips", g.transform).AddComponent<BoxCollider>().gameObject.AddComponent<Rigidbody>();
    }

    /// <summary>A car that can be pulled: body, driver, a mesh with body and paint materials, wheels and its front edge.</summary>
    public static void Car(GameObject g)
    {
        g.layer = GameHost.Params.PullLayerIndex;
        g.AddComponent<Rigidbody>();
        g.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 4f);
        g.AddComponent<CarAIControl>();
        var mesh = Make("Mesh", g.transform).AddComponent<MeshRenderer>();
        mesh.materials = new[] { "body", "Paint" }.Select(n => new Material((Shader)null) { name = n }).ToArray();
        g.AddComponent<CarPainterScript>().MeshToBePainted = mesh;
        var damage = g.AddComponent<TrafficDamageController>();
        Set(damage, "_mainMesh", mesh);
        Set(damage, "_wheelTransforms", new[] { Make("Wheel", g.transform) });
        Set(damage, "_wheelColliders", new[] { Make("Wheel", g.transform) });
        var front = Make("FrontEdge", g.transform).transform;
        front.localPosition = new Vector3(0f, 0f, 2.1f);
        g.AddComponent<TrafficEntity>().FrontEdge = front;
    }

    /// <summary>The money an enemy drops: its trigger, and a look that the player detector shows.</summary>
    public static void Money(GameObject g)
    {
        g.AddComponent<SphereCollider>().isTrigger = true;
        Make("Look", g.transform, false);
        g.AddComponent<Money>();
    }

    public static void QuestMarker(GameObject g)
    {
        g.AddComponent<QuestMarker>();
        g.AddComponent<SphereCollider>().isTrigger = true;
    }

    /// <summary>The linker's pools: inactive rifle shots (on the player detector's layer, which passes through itself) and their hit effects.</summary>
    public static void FillPools(Linker linker, int count = 5)
    {
        var shots = Get<List<GameObject>>(Get<SimplePool>(linker, "_shotsPool"), "_pool");
        var effects = Get<List<GameObject>>(Get<SimplePool>(linker, "_shotEffectsPool"), "_pool");
        for (int i = 0; i < count; i++)
        {
            var shot = Make("RifleShot", null, false);
            shot.layer = LayerMask.NameToLayer("Ignore Raycast");
            shot.AddComponent<Rigidbody>().isKinematic = shot.AddComponent<SphereCollider>().isTrigger = true;
            shots.Add(Add(shot, typeof(RifleShot)));
            effects.Add(Add(Make("RifleShotEffect", null, false), typeof(ParticleSystem), typeof(PooledParticle)));
        }
    }

    private static void Sound(GameObject g, SoundManager.SoundName name)
    {
        g.AddComponent<AudioSource>();
        Set(g.AddComponent<SoundPlayer3D>(), "_clips", new[] { new NamedClip { SoundName = name, Clip = AudioClip.Create(name.ToString(), 1f) } });
    }
}
