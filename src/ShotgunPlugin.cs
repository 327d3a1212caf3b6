/*
 * Turns each gun shot into a shotgun blast with an optional custom sound and recoil. Awake binds
 * the config values, looks for a sound file in a shotgun folder under the plugin path, starts a
 * coroutine that loads it into the static CustomShotSound, and applies the Harmony patches. The
 * patch on Gun.ShootGunRpc mutes the gun's audio before the original shot. Afterwards it fires
 * extra spread shots through the private DoShoot method, plays the custom clip and pushes the gun
 * backwards. The plugin and the patch share state only through the static fields, and the clip
 * stays null until loading succeeds.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Networking;
using System.Reflection;
using System.Collections;
using System.IO;

namespace ShotgunMod
{
    [BepInPlugin("ralrera.com.ShotgunMod", "Shotgun Mod", "1.1")]
    public class ShotgunPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Counts the original shot, so the postfix fires Value - 1 extra shots: 5 gives four more.
        /// A value of 1 or less adds none.
        /// </summary>
        public static ConfigEntry<int> BulletCount;
        public static ConfigEntry<float> RecoilForce;
        public static ConfigEntry<float> Volume;
        public static AudioClip CustomShotSound;

        void Awake()
        {
            BulletCount = Config.Bind("General", "BulletCount", 5, "How many bullets per shot");
            RecoilForce = Config.Bind("General", "RecoilForce", 10.0f, "Force applied back to the gun");
            Volume = Config.Bind("Audio", "Volume", 50f, "Sound volume from 0 to 100");

            string shotgunDir = Path.Combine(Paths.PluginPath, "shotgun");
            if (!Directory.Exists(shotgunDir))
            {
                Directory.CreateDirectory(shotgunDir);
            }

            // The extensions are tried in order and the first existing file wins, so shotgun.wav
            // beats shotgun.ogg.
            string soundPath = "";
            string[] extensions = { ".wav", ".mp3", ".ogg" };

            foreach (var ext in extensions)
            {
                string checkPath = Path.Combine(shotgunDir, "shotgun" + ext);
                if (File.Exists(checkPath))
                {
                    soundPath = checkPath;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(soundPath))
            {
                // Loading is asynchronous, so shots fired before it finishes play no custom sound.
                StartCoroutine(LoadAudio(soundPath));
            }

            var harmony = new Harmony("ralrera.com.ShotgunMod");
            harmony.PatchAll();
            
            Logger.LogInfo("Shotgun Mod loaded.");
        }

        IEnumerator LoadAudio(string path)
        {
            UnityEngine.AudioType type = UnityEngine.AudioType.UNKNOWN;
            string ext = Path.GetExtension(path).ToLower();
            if (ext == ".wav") type = UnityEngine.AudioType.WAV;
            else if (ext == ".mp3") type = UnityEngine.AudioType.MPEG;
            else if (ext == ".ogg") type = UnityEngine.AudioType.OGGVORBIS;

            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + path, type))
            {
                yield return www.SendWebRequest();
                // On failure CustomShotSound stays null and shots simply get no extra sound.
                if (www.result == UnityWebRequest.Result.Success)
                {
                    CustomShotSound = DownloadHandlerAudioClip.GetContent(www);
                }
            }
        }

        [HarmonyPatch(typeof(Gun), "ShootGunRpc")]
        public class Gun_Shoot_Patch
        {
            static void Prefix(Gun __instance, out AudioSource[] __state)
            {
                // Silences the gun's own firing sound for the original shot. The postfix stops it and
                // unmutes the sources the game had not muted.
                var sources = __instance.GetComponentsInChildren<AudioSource>();
                // Only sources that were unmuted are kept, so the postfix leaves the game's
                // already muted sources muted.
                __state = System.Array.FindAll(sources, source => !source.mute);
                foreach (var source in sources)
                {
                    source.mute = true;
                }
            }

            static void Postfix(Gun __instance, AudioSource[] __state)
            {
                foreach (var source in __state)
                {
                    // Stopping before unmuting keeps the silenced original shot from becoming
                    // audible.
                    source.Stop();
                    source.mute = false;
                }

                MethodInfo doShootMethod = typeof(Gun).GetMethod("DoShoot", BindingFlags.NonPublic | BindingFlags.Instance);
                // If DoShoot is missing, no extra shots are fired, but the sound and recoil still
                // apply.
                if (doShootMethod != null)
                {
                    for (int i = 0; i < ShotgunPlugin.BulletCount.Value - 1; i++)
                    {
                        // Each axis is offset by up to 0.15 from the unit forward vector before
                        // normalizing. For example, (0.15, 0, 0) tilts the shot by about 8.5
                        // degrees.
                        Vector3 spread = new Vector3(
                            Random.Range(-0.15f, 0.15f),
                            Random.Range(-0.15f, 0.15f),
                            Random.Range(-0.15f, 0.15f)
                        );
                        
                        Vector3 direction = __instance.transform.forward + spread;
                        doShootMethod.Invoke(__instance, new object[] { direction.normalized });
                    }
                }

                if (ShotgunPlugin.CustomShotSound != null)
                {
                    AudioSource audio = __instance.GetComponent<AudioSource>();
                    // An added source stays on the gun, so later shots reuse it.
                    if (audio == null) audio = __instance.gameObject.AddComponent<AudioSource>();
                    
                    // Maps the 0–100 setting to PlayOneShot's scale: 50 gives 0.5, and 150 is
                    // clamped to 1.
                    float vol = Mathf.Clamp(ShotgunPlugin.Volume.Value / 100f, 0f, 1f);
                    audio.PlayOneShot(ShotgunPlugin.CustomShotSound, vol);
                }

                Rigidbody rb = __instance.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    // A kinematic body ignores AddForce, so the impulse would have no effect
                    // without this line.
                    rb.isKinematic = false;
                    rb.AddForce(-__instance.transform.forward * ShotgunPlugin.RecoilForce.Value, ForceMode.Impulse);
                }
            }
        }
    }
}
