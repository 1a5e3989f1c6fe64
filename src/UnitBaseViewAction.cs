/*
 * Unit view action whose only behaviour is passing a selected unit to Selected.
 */
using UnityEngine;

public class UnitBaseViewAction : UnitViewAction {
	public override void OnSelect(UnitController unitController){
		Selected(unitController);
	}

	public override void OnUnSelect(){
		
	}

	public override void OnDraging(DragGesture gesture){

	}

	public override void Ready(){

	}
}
