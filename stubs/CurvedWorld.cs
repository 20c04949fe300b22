// Stand-in for VacuumShaders' Curved World controller (a renderer asset for Unity): it only keeps the
// bend that the shaders would draw.
namespace VacuumShaders.CurvedWorld
{
	public class CurvedWorld_Controller : UnityEngine.MonoBehaviour
	{
		public float _V_CW_Bend_X;
		public float _V_CW_Bend_Y;
	}
}
