using UnityEngine;

/// <summary>
/// The <see cref="CharacterCaptorSpot"/> used for save character spots when they have been captured. 
/// </summary>
[CreateAssetMenu(fileName = "CharacterCaptorSpot", menuName = "Create Character Captor Spot", order = 1)]
public class CharacterCaptorSpot : ScriptableObject
{
    /// <summary>
    /// The spot is chosen by age. Position and rotation (Euler degrees) are local to the captor's
    /// parent transform.
    /// </summary>
    public CharacterAge characterAge;
    public Vector3 characterPosition;
    public Vector3 characterRotation;
    public CharacterState characterState;
}
