// Stand-in for Microsoft.Xaml.Behaviors.Media.PlaySoundAction (package Microsoft.Xaml.Behaviors.Wpf).
using System;
using System.Windows.Media;

namespace Microsoft.Xaml.Behaviors.Media
{
    /// <summary>
    /// Plays the sound file at Source when its trigger fires; nothing when Source is not set.
    /// </summary>
    public class PlaySoundAction : TriggerAction
    {
        // Kept so the player is not collected while it plays.
        private MediaPlayer _player;

        public PlaySoundAction()
        {
        }

        public Uri Source { get; set; }

        protected internal override void Invoke(object parameter)
        {
            if (Source == null)
                return;

            _player = new MediaPlayer();
            _player.Open(Source);
            _player.Play();
        }
    }
}
