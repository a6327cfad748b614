/*
 * Plays 16 kHz, 16-bit mono sample arrays, either whole or as a stretch chosen by two positions on
 * a view of a given width. The samples are wrapped in a WaveSound, written to a temporary wav file
 * in storage, and that path is handed to the player.
 */
#region Using directives

using System;
using System.IO;
using DORDANOR.speech.Dzwieki;
using DORDANOR.speech.ZgywaczOnline;
using DORDANOR.forms.player;
using DORDANOR.data.files;

#endregion


namespace DORDANOR.speech.players
{
    public class SlicePlayer
    {
        private IPlayer player;
        private Storage storage;
        private WaveFormat format;

        public SlicePlayer(IPlayer player, Storage storage)
        {
            this.player = player;
            this.storage = storage;
            format = new WaveFormat(16000, 16, 1);
        }

        public void Play(short[] data, int offsetStart, int offsetEnd, int width)
        {
            if (data == null)
                return;

            ObrabiaczDzwieku ob = new ObrabiaczDzwieku();
            int minimum = Math.Min(offsetStart, offsetEnd);
            int maximum = Math.Max(offsetStart, offsetEnd);
            // Offsets map to sample indices in proportion and may come in either order: 16000
            // samples, width 400 and offsets 300 and 100 give min 4000 and max 12000. min is at
            // least 1 and max at most data.Length.
            int min = (int)Math.Max(1d, (double)data.Length * minimum / width);
            int max = (int)Math.Min((double)data.Length, (double)data.Length * maximum / width);
            short[] tmp = ob.WytnijKawalek(data, min, max);

            WaveSound ws = new WaveSound(format, tmp);
            this.PlayWaveSound(ws);
        }

        public void Play(short[] data)
        {
            if (data == null)
                return;

            WaveSound ws = new WaveSound(format, data);
            this.PlayWaveSound(ws);
        }

        /// <summary>
        /// Odtwarza dźwięk zapisany w formacie WaveSound.
        /// </summary>
        /// <param name="wave">dźwięk do odtworzenia</param>
        private void PlayWaveSound(WaveSound wave)
        {
            string file = storage.createTempFileRelative("sound.wav");
            string path = Path.Combine(storage.tempPath, file);
            wave.SaveToFile(path);
            player.PlayHidden(path);
            // Expired temporary files are released after each playback request.
            storage.releaseExpiredTempFiles();
        }
    }
}
