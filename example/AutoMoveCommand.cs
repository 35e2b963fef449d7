/*
 * Parses a start and end point, boots the native runtime on the DATA directory, checks whether the
 * straight line between the points is walkable and where it stops, then samples the movable map
 * cell by cell into a bit image saved as movable_dump.pbm.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>automove DATA sx sz ex ez: a line check on DATA/movable.pbm, and the map dumped to movable_dump.pbm.</summary>
static class AutoMoveCommand
{
    public static int Run(List<string> args)
    {
        float[] p = new float[4];
        // The four coordinates come from args[2] to args[5], parsed with the invariant culture so
        // the decimal point is a dot whatever the machine's locale.
        if (args.Count != 6 || !Array.TrueForAll(new[] { 0, 1, 2, 3 }, i => float.TryParse(args[i + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i])))
        {
            Console.Error.WriteLine("usage: automove DATA sx sz ex ez");
            return 2;
        }
        Application.dataPath = System.IO.Path.GetFullPath(args[1]);
        ANativeRuntime.Init();

        float w = 0, h = 0, stopX = 0, stopZ = 0;
        if (!AutoMove.exp_GetMovableMapSize(ref w, ref h))
            return 1;
        bool reached = AutoMove.exp_CheckLinePointAvailable(false, p[0], p[1], p[2], p[3], ref stopX, ref stopZ);
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "line ({0}, {1}) -> ({2}, {3}): {4}, last walkable point ({5}, {6})",
            p[0], p[1], p[2], p[3], reached ? "end reached" : "blocked", stopX, stopZ));

        IntPtr image = AutoMove.exp_CreateBitImage((int)w, (int)h);
        for (int z = 0; z < (int)h; z++)
            for (int x = 0; x < (int)w; x++)
                AutoMove.exp_SetBitImagePixel(image, x, z, AutoMove.exp_GetPixel_Movable(x + 0.5f, z + 0.5f));
        bool saved = AutoMove.exp_SaveBitImage(image, "movable_dump.pbm");
        // Released whether or not the save worked.
        AutoMove.exp_ReleaseBitImage(image);
        Console.WriteLine(saved ? "movable map ({0} x {1}) dumped to movable_dump.pbm" : "cannot write movable_dump.pbm", w, h);
        return saved ? 0 : 1;
    }
}
