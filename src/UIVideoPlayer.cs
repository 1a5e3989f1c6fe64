/*
 * Plays a full-screen video on handheld devices over black, either cancelable by input or with
 * controls hidden.
 */
using UnityEngine;

public class UIVideoPlayer
{
    public static void Play(string fileName, bool isInputCancle)
    {
        FullScreenMovieControlMode mode = isInputCancle ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden;
        Handheld.PlayFullScreenMovie(fileName, Color.black, mode);
    }
}
