// Stand-in for the Kamcord screen-recording SDK: each call is logged, nothing is recorded.
using UnityEngine;

public static class Kamcord
{
    public static void StartRecording() { Debug.Log("Kamcord.StartRecording"); }
    public static void StopRecording() { Debug.Log("Kamcord.StopRecording"); }
    public static void Pause() { Debug.Log("Kamcord.Pause"); }
    public static void Resume() { Debug.Log("Kamcord.Resume"); }
    public static void ShowView() { Debug.Log("Kamcord.ShowView"); }
    public static void ShowWatchView() { Debug.Log("Kamcord.ShowWatchView"); }
}
