using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace DRANOVAN.XNA.Audio
{
    /// <summary>The game's XACT project: its engine, wave bank and sound bank.</summary>
    public class SoundManager
    {
        public static readonly SoundManager Instance = new SoundManager();

        AudioEngine _engine;
        WaveBank _waveBank;
        SoundBank _soundBank;

        /// <summary>Opens name.xgs, name.xwb and name.xsb from the content folder.</summary>
        public void Load(string name)
        {
            string path = Path.Combine(DRANOVANGame.Current.Content.RootDirectory, name);
            _engine = new AudioEngine(path + ".xgs");
            _waveBank = new WaveBank(_engine, path + ".xwb");
            _soundBank = new SoundBank(_engine, path + ".xsb");
        }

        public Cue GetCue(string name) { return _soundBank.GetCue(name); }

        public AudioCategory GetCatagory(string name) { return _engine.GetCategory(name); }

        /// <summary>Plays the cue once.</summary>
        public void PlayInstance(string name) { _soundBank.PlayCue(name); }
    }
}
