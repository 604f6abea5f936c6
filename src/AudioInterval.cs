/*
 * Serializable span, in seconds, from start to end of a clip.
 */
using System;

[Serializable]
public class AudioInterval
{
    public float start;
    public float end;
}
