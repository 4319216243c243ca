/*
 * Declares calls made before and after an instruction is dismissed.
 */
using UnityEngine;

public interface IABLInstruction {
	void OnABLInstructionWillDismiss( ABLInstruction instruction );
	void OnABLInstructionDidDismiss( ABLInstruction instruction );
}
