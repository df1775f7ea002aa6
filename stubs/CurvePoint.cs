// Stand-in for the RiverTools asset's CurvePoint: a script on a point of a river curve; nothing of it is called.
using UnityEngine;

namespace RiverTools {
	public class CurvePoint : MonoBehaviour {}
}
