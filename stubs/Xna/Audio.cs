// Stand-in for XNA 3.1's XACT audio (Microsoft.Xna.Framework.Audio). Nothing is heard: the speaker
// is standard output. A cue writes "play|stop|pause|resume <cue>" and plays until it is stopped
// (the stand-in knows no sound lengths); a category writes "volume <category> <value>" when its
// volume changes. The engine and the banks open their files, relative to the program, and read
// nothing from them.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        internal readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        public AudioEngine(string settingsFile) { Open(settingsFile); }

        public AudioCategory GetCategory(string name) { return new AudioCategory(this, name); }

        internal static void Open(string file)
        {
            File.OpenRead(Path.Combine(AppContext.BaseDirectory, file)).Dispose();
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioEngine.Open(nonStreamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename) { AudioEngine.Open(filename); }

        public Cue GetCue(string name) { return new Cue(name); }

        public void PlayCue(string name) { GetCue(name).Play(); }
    }

    public class Cue
    {
        public string Name { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsPaused { get; private set; }

        internal Cue(string name) { Name = name; }

        public void Play() { IsPlaying = true; Console.WriteLine("play " + Name); }

        public void Stop(AudioStopOptions options)
        {
            IsPlaying = IsPaused = false;
            Console.WriteLine("stop " + Name);
        }

        public void Pause() { IsPaused = true; Console.WriteLine("pause " + Name); }

        public void Resume() { IsPaused = false; Console.WriteLine("resume " + Name); }
    }

    public struct AudioCategory
    {
        readonly AudioEngine engine;

        public string Name { get; private set; }

        internal AudioCategory(AudioEngine engine, string name) : this()
        {
            this.engine = engine;
            Name = name;
        }

        public void SetVolume(float volume)
        {
            float old;
            if (!engine.volumes.TryGetValue(Name, out old)) old = 1;
            if (old != volume) Console.WriteLine(FormattableString.Invariant($"volume {Name} {volume}"));
            engine.volumes[Name] = volume;
        }
    }
}
