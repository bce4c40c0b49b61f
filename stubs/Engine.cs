/*
 * Stand-in of the host game's engine: only the members that the two parts and the example call.
 */
using System;

namespace Engine
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Point2
    {
        public int X;
        public int Y;

        public Point2(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public static class Time
    {
        public static double FrameStartTime { get; set; }

        public static float FrameDuration { get; set; }

        // True in the frame whose window (FrameStartTime - FrameDuration, FrameStartTime] holds a
        // multiple of period plus offset.
        public static bool PeriodicEvent(double period, double offset)
        {
            return Math.Floor((FrameStartTime - offset) / period) > Math.Floor((FrameStartTime - FrameDuration - offset) / period);
        }
    }
}

namespace Engine.Graphics
{
    internal class Placeholder
    {
    }
}

namespace Engine.Input
{
    internal class Placeholder
    {
    }
}

namespace TemplatesDatabase
{
    public class ValuesDictionary
    {
    }
}
