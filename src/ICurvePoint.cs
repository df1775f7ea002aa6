/*
 * Empty subclass of the RiverTools CurvePoint type, adding no members.
 */
using UnityEngine;
using RiverTools;

public class ICurvePoint : CurvePoint {}
