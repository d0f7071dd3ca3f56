/*
 * Handler signature receiving a button code, a release flag and an optional device name.
 */
namespace FDLink
{
    public delegate void ButtonPressedEventHandler(SpeechMikeButton key, bool isReleased, string optionalRecordingDeviceName);


}
