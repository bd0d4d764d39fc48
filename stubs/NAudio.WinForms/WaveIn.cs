// Stand-in for NAudio.WinForms' WaveIn (the window-callback recorder), a package no registry here serves.
// It hands on to the served NAudio.WinMM recorder, WaveInEvent, which does the same recording work.
namespace NAudio.Wave
{
    public class WaveIn : WaveInEvent
    {
    }
}
