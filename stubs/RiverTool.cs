// Stand-in for the RiverTools asset's RiverTool: the script of a river object; nothing of it is called.
using UnityEngine;

namespace RiverTools {
	public class RiverTool : MonoBehaviour {}
}
