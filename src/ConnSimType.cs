/*
 * Defines the five connection simulation modes, numbered one through five.
 */
using System;
using System.Windows.Forms;


[assembly: Fiddler.RequiredVersion("3.1.1.1")]

namespace selreZa.fiddler.connectionsimulator
{
    public enum ConnSimType
    {
        Random = 1, Curve = 2, SawTooth = 3, Flat = 4, Off = 5
    }

}
