/*
 * Empty RiverTool subclass, marked so Unity runs its callbacks in edit mode.
 */
using UnityEngine;

using RiverTools;

[ExecuteInEditMode]
public class IRiverTool : RiverTool {
}
