using System;

using DORDANOR.data.registry;
using DORDANOR.forms.speech;

namespace DORDANOR.forms.player
{
    /// <summary>
    /// The one media player of the program. Every call does nothing until Init has made the player
    /// (Init is skipped when the Flash player is chosen).
    /// </summary>
    public static class Player
    {
        public enum MODE { FORM, CONTROL, PLAYER_AND_TOC }

        public delegate void playStartedDelegate(string file);
        public delegate void playerModeChangedDelegate(MODE mode);
        public static event playStartedDelegate OnPlayStarted;
        public static event playerModeChangedDelegate OnPlayerModeChanged;

        private static IPlayer player;
        private static ISpeechHost host;
        private static MODE mode = MODE.FORM;

        /// <summary>
        /// Makes the player of the type chosen in the user's options, as a floating form or as a
        /// control of the host's OwnerCtrl (the reps panel, where PLAYER_AND_TOC shows it beside the
        /// contents as the panel's player page).
        /// </summary>
        public static void Init(ISpeechHost speechHost, MODE playerMode)
        {
            Release();
            host = speechHost;
            mode = playerMode;
            player = PlayerFactory.create(mode == MODE.PLAYER_AND_TOC ? MODE.CONTROL : mode, Reg.personal.mediaPlayer, host);
        }

        public static bool IsInitialized
        {
            get { return player != null; }
        }

        public static IPlayer GetCurrentPlayerInstance
        {
            get { return player; }
        }

        /// <summary>
        /// Setting another mode makes the player anew (form or control) and raises OnPlayerModeChanged.
        /// </summary>
        public static MODE Mode
        {
            get { return mode; }
            set
            {
                if (value == mode) return;
                if (!IsInitialized)
                {
                    mode = value;
                    return;
                }
                Init(host, value);
                if (OnPlayerModeChanged != null) OnPlayerModeChanged(mode);
            }
        }

        private static void Release()
        {
            if (player == null) return;
            player.Stop();
            IDisposable disposable = player as IDisposable;
            player = null;
            if (disposable != null) disposable.Dispose();
        }

        private static void Started(string file)
        {
            if (OnPlayStarted != null) OnPlayStarted(file);
        }

        public static void Play(string file, bool allowSpeechAnalyser)
        {
            if (player == null) return;
            player.Play(file, allowSpeechAnalyser);
            Started(file);
        }

        public static void PlayHidden(string file)
        {
            if (player == null) return;
            player.PlayHidden(file);
            Started(file);
        }

        public static void PlayHidden(string file, bool allowSpeechAnalyser)
        {
            if (player == null) return;
            player.PlayHidden(file, allowSpeechAnalyser);
            Started(file);
        }

        public static void PlayBackground(string file)
        {
            if (player == null) return;
            player.PlayBackground(file);
            Started(file);
        }

        public static void Stop()
        {
            if (player != null) player.Stop();
        }

        public static void Pause()
        {
            if (player != null) player.Pause();
        }

        public static void Clear()
        {
            if (player != null) player.Clear();
        }

        /// <summary>Milliseconds; known for the file the player holds, else 0.</summary>
        public static int GetAudioLength(string file)
        {
            return player != null ? player.GetAudioLength(file) : 0;
        }
    }
}
