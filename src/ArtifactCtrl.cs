using UnityEngine;

public class ArtifactCtrl : MonoBehaviour {

	private Animator animator;

	void Start(){
		animator = GetComponentInChildren<Animator>();
	}
	void Update(){
		// Keeps searching each frame until a child Animator exists.
		if(animator == null){
			animator = GetComponentInChildren<Animator>();
		}else{
			if(Input.GetKeyDown(KeyCode.I)){
				animator.SetBool("IsAttack", false);
				animator.SetBool("IsSkill", false);
			}
			if(Input.GetKeyDown(KeyCode.A)){
				animator.SetBool("IsAttack", true);
			}
			if(Input.GetKeyDown(KeyCode.S)){
				animator.SetBool("IsSkill", true);
			}
		}

	}
}
