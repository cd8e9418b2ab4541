/*
 * Static 2D math helpers for rotation, angle to vector, perpendiculars, cross product, random
 * vectors and stepped angle turning, plus a one-shot sound player attached to the object named
 * MainCamera.
 */
using UnityEngine;

public class Helper
{
    /// <summary>
    /// Rotates counterclockwise by ang degrees with the standard rotation formula; (1, 0) by 90
    /// gives about (0, 1).
    /// </summary>
    public static Vector2 RotateVector(Vector2 v, float ang)
    {
        return new Vector2(v.x * Mathf.Cos(ang * Mathf.Deg2Rad) - v.y * Mathf.Sin(ang * Mathf.Deg2Rad),
                            v.y * Mathf.Cos(ang * Mathf.Deg2Rad) + v.x * Mathf.Sin(ang * Mathf.Deg2Rad));
    }

    /// <summary>
    /// Vector of length scale at ang degrees; AngleVec(0, 2) gives (2, 0).
    /// </summary>
    public static Vector2 AngleVec(float ang, float scale = 1f)
    {
        return new Vector2(scale * Mathf.Cos(ang * Mathf.Deg2Rad), scale * Mathf.Sin(ang * Mathf.Deg2Rad));
    }

    public static Vector2 Ortho(Vector2 original)
    {
        // Rotates 90 degrees counterclockwise: (1, 0) becomes (0, 1).
        return new Vector2(-original.y, original.x);
    }

    public static float Cross(Vector2 a, Vector2 b)
    {
        // Z component of the 3D cross product, positive when b lies counterclockwise of a; (1, 0)
        // and (0, 1) give 1.
        return a.x*b.y - a.y*b.x;
    }

    /// <summary>
    /// Creates a temporary object with an AudioSource at the MainCamera's position and destroys it
    /// 0.1 s after the clip ends; it needs an object named exactly MainCamera.
    /// </summary>
    public static GameObject PlaySound(AudioClip AC, float Volume)
    {
        GameObject mainCamera = GameObject.Find("MainCamera");
        GameObject soundObject = new GameObject("snd");
        Object.Destroy(soundObject, AC.length + 0.1f);
        AudioSource source = soundObject.AddComponent<AudioSource>();
        source.clip = AC; source.Play(); source.volume = Volume;
        soundObject.transform.parent = mainCamera.transform;
        soundObject.transform.localPosition = Vector3.zero;
        return soundObject;
    }

    public static void StopSound(GameObject GO)
    {
        GO.GetComponent<AudioSource>().Stop();
    }

    public static Quaternion RotateTo(Vector2 v, float shift = 0f)
    {
        float rot = Mathf.Atan2(v.y, v.x) * 180 / Mathf.PI;
        return Quaternion.Euler(new Vector3(0, 0, rot + shift));
    }

    public static float crnd()
    {
        // Random.value lies in [0, 1], so this returns a value in [-0.5, 0.5].
        return Random.value - 0.5f;
    }

    public static Vector2 rndVec()
    {
        return new Vector2(crnd(), crnd()).normalized;
    }

    /// <summary>
    /// Steps ang toward tar by delta degrees the shorter way round and snaps when closer than
    /// delta. Example: ang 350, tar 10, delta 5 gives rotDir -1, flipped to 1 because the gap of
    /// 340 exceeds 180, so ang becomes 355. Each input is wrapped by at most one turn, and ang may
    /// end above 360 until the next call wraps it.
    /// </summary>
    public static void RotToTar(ref float ang, float tar, float delta)
    {
        int rotDir = 1;
        if (ang < 0) ang += 360;
        if (ang > 360) ang -= 360;
        if (tar < 0) tar += 360;

        if (tar > ang) rotDir = 1;
        else rotDir = -1;
        if (Mathf.Abs(tar-ang)>180) rotDir = -rotDir;
        if (Mathf.Abs(ang - tar) < delta) ang = tar;
        else ang = ang + rotDir*delta;
    }

}
