using System;
using System.IO;
using BepInEx;
using HarmonyLib;
using ShotgunMod;
using UnityEngine;
using Xunit;

public class ShotgunTests : IDisposable
{
    readonly string folder = Path.Combine(Paths.PluginPath = Directory.CreateTempSubdirectory().FullName, "shotgun");

    // As BepInEx does, once the sound files (name, content, ...) are in.
    void Start(params string[] files)
    {
        for (int i = 0; i < files.Length; i += 2)
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(folder).FullName, files[i]), files[i + 1]);
        new GameObject().AddComponent<ShotgunPlugin>();
    }

    // As the game does: a gun with a kinematic body and maybe a sound of its own fires.
    static Gun Fire(bool withSource = true)
    {
        var gun = new GameObject().AddComponent<Gun>();
        if (withSource) gun.gameObject.AddComponent<AudioSource>().clip = new AudioClip();
        gun.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        gun.ShootGunRpc();
        return gun;
    }

    public void Dispose()
    {
        new Harmony("ralrera.com.ShotgunMod").UnpatchAll("ralrera.com.ShotgunMod");
        ShotgunPlugin.CustomShotSound = null;
        Directory.Delete(Paths.PluginPath, true);
    }

    [Fact]
    public void StartBindsSettingsMakesFolderPatchesAndLogs()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        Start();
        Assert.Equal((5, 10f, 50f), (ShotgunPlugin.BulletCount.Value, ShotgunPlugin.RecoilForce.Value, ShotgunPlugin.Volume.Value));
        Assert.True(Directory.Exists(folder));
        Assert.NotNull(Harmony.GetPatchInfo(AccessTools.Method(typeof(Gun), "ShootGunRpc")));
        Assert.Contains("Shotgun Mod loaded.", log.ToString());
    }

    [Theory]
    [InlineData("shotgun.wav", "shotgun.ogg", "OggS", "shotgun.wav", "RIFF")]
    [InlineData("shotgun.mp3", "shotgun.mp3", "ID3")]
    [InlineData("shotgun.ogg", "shotgun.ogg", "OggS")]
    [InlineData(null)]
    [InlineData(null, "shotgun.wav", "OggS")]
    public void FirstSoundFileLoadsAsItsType(string loaded, params string[] files)
    {
        Start(files);
        Assert.Equal(loaded, ShotgunPlugin.CustomShotSound?.name);
    }

    [Fact]
    public void ExtraShotsSpreadAroundForward()
    {
        Start();
        var shots = Fire().Shots;
        Assert.Equal(5, shots.Count);
        Assert.Equal(new Vector3(0, 0, 1), shots[0]);
        foreach (var d in shots)
        {
            Assert.Equal(1, d.x * d.x + d.y * d.y + d.z * d.z, 4);
            Assert.InRange(Math.Max(Math.Abs(d.x), Math.Abs(d.y)) / d.z, 0, 0.15 / 0.85);
        }
    }

    [Fact]
    public void CustomSoundReplacesTheGunsOwnAtClampedVolume()
    {
        Start("shotgun.wav", "RIFF");
        var source = Fire().GetComponent<AudioSource>();
        Assert.Equal(("shotgun.wav", 0.5f), (source.Played[0].clip.name, source.Played[0].volume));
        Assert.Single(source.Played);
        Assert.False(source.mute);
        source.mute = true;
        source.GetComponent<Gun>().ShootGunRpc();
        Assert.True(source.mute);
        ShotgunPlugin.Volume.Value = 150;
        Assert.Equal(1f, Fire(withSource: false).GetComponent<AudioSource>().Played[0].volume);
    }

    [Fact]
    public void RecoilPushesTheGunBack()
    {
        Start();
        var body = Fire().GetComponent<Rigidbody>();
        Assert.False(body.isKinematic);
        Assert.Equal(new Vector3(0, 0, -10), body.velocity);
    }
}
