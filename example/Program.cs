// The host's part: creates the plugin as BepInEx does at game start, then fires a gun once as the game does.
using System;
using ShotgunMod;
using UnityEngine;

new GameObject().AddComponent<ShotgunPlugin>();
var gun = new GameObject().AddComponent<Gun>();
var source = gun.gameObject.AddComponent<AudioSource>();
source.clip = new AudioClip { name = "the gun's own shot" };
var body = gun.gameObject.AddComponent<Rigidbody>();
body.isKinematic = true;
gun.ShootGunRpc();

foreach (var direction in gun.Shots) Console.WriteLine("projectile along " + direction);
if (source.Played.Count == 0) Console.WriteLine("no sound heard");
foreach (var (clip, volume) in source.Played) Console.WriteLine($"heard {clip.name} at volume {volume}");
Console.WriteLine("gun velocity " + body.velocity);
