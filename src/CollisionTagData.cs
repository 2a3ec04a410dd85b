using UnityEngine;

//Allow scripts to share the store of collider data
public class CollisionTagData {
	//Variables
	public string TagName; //Name of the object tags to check when wind shows.
	//Example, putting Prop3 will activate the wind on turbine prop blades that go to default position.
	public int TotalActive; //The count of total colliders to enable when a matching object is found. Only works for colliders though.
	
	//Store variables on initialize
	public CollisionTagData(string InTagName, int InTotalActive = 1) {
		// TotalActive defaults to 1 collider when not given.
		TagName = InTagName;
		TotalActive = InTotalActive;
	}
}
