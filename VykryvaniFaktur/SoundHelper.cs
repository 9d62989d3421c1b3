/*
 * Plays Windows system sounds as audible feedback, Question for success and Asterisk for errors.
 */
namespace VykryvaniFaktur
{
    internal class SoundHelper
    {
        public static void PlayOK()
        {
            System.Media.SystemSounds.Question.Play();
        }

        public static void PlayError()
        {
            System.Media.SystemSounds.Asterisk.Play();
        }
    }
}
