using UnityEngine;

/// <summary>
/// Something on the pull layer that the web can pull with a force.
/// </summary>
public interface IPullable
{
    void OnPulled(Vector3 pullForce);
}
