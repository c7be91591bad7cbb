/*
 * Declares the message payloads for audio volume. SetMusicVolume and SetSFXVolume carry a
 * requested volume. UpdateVolumeSettings asks for volumes to be reapplied from saved settings.
 * MusicVolumeChanged and SoundVolumeChanged report the volume just applied. Each payload is a
 * struct whose readonly field is set only through its constructor.
 */
using ElvaRen.Framework;

namespace ElvaRen.Messages.Fabric
{
    public struct VolumeMessages
    {
        public struct SetMusicVolume : ElvaRen.Framework.Message
        {
            public readonly float Volume;

            public SetMusicVolume(float volume)
            {
                Volume = volume;
            }
        }

        public struct SetSFXVolume : ElvaRen.Framework.Message
        {
            public readonly float Volume;

            public SetSFXVolume(float volume)
            {
                Volume = volume;
            }
        }

        /// <summary>
        /// Carries no data; the audio manager handles it by reapplying the saved on/off state as
        /// volume 1 or 0.
        /// </summary>
        public struct UpdateVolumeSettings : ElvaRen.Framework.Message
        {
        }

        public struct MusicVolumeChanged : ElvaRen.Framework.Message
        {
            public readonly float NewVolume;

            public MusicVolumeChanged(float newVolume)
            {
                NewVolume = newVolume;
            }
        }

        public struct SoundVolumeChanged : ElvaRen.Framework.Message
        {
            public readonly float NewVolume;

            public SoundVolumeChanged(float newVolume)
            {
                NewVolume = newVolume;
            }
        }
    }
}
