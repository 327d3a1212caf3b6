// Plain stand-in for the game's gun (not served): one shot along forward through the non-public DoShoot and its
// own clip on its AudioSources.
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour
{
    public readonly List<Vector3> Shots = new List<Vector3>();

    public void ShootGunRpc()
    {
        DoShoot(transform.forward);
        foreach (var source in GetComponentsInChildren<AudioSource>()) source.PlayOneShot(source.clip);
    }

    void DoShoot(Vector3 direction) => Shots.Add(direction);
}
