/*
 * Drives one looping background walker. Each cycle picks a random look, waits a random delay, then
 * walks the figure either along two mirrored Catmull-Rom waypoint paths or straight between two Z
 * values. The walk's OnComplete calls StartAnimation again, so the cycle repeats for as long as
 * the object lives. The object is deactivated while its look is rebuilt and reactivated when a
 * walk begins. OnDestroy kills both the pending delayed call and the movement tweens.
 */
using UnityEngine;
using DG.Tweening;

public class PedestrianIntro : MonoBehaviour
{
    public Transform hairGroup;
    public Transform eyesGroup;
    public Transform beardGroup;

    [Space(12.0f)]
    [Header("Skin")]
    public Transform neckGroup;
    public Transform headGroup;
    public Transform leftHandsGroup;
    public Transform rightHandsGroup;
    public Transform leftLegsGroup;
    public Transform rightLegsGroup;

    [Space(12.0f)]
    public float timeTravel;
    public float maxDelay;

    [Space(12.0f)]
    [Header("Walking Along A Path")]
    public bool pathPedestrian;
    public Vector3[] goPath;
    public Vector3[] comePath;

    [Space(12.0f)]
    [Header("Walking Only Z")]
    public float minZ;
    public float maxZ;

    private IntroClothes[] introClothes;

    private Tween delayedCall;

    /// <summary>
    /// Direction is 0 or 1 because integer Random.Range excludes its upper bound, and the delay
    /// lies between 0 and maxDelay seconds. The delayed call is kept in delayedCall so OnDestroy
    /// can cancel it.
    /// </summary>
    public void StartAnimation()
    {
        // Set random look
        SetRandomLook();

        // Decide direction
        int direction = Random.Range(0, 2);

        // Start travel
        float delay = Random.Range(0.0f, maxDelay);

        if (direction == 0)
        {
            delayedCall = DOVirtual.DelayedCall(delay, MoveGo);
        }
        else
        {
            delayedCall = DOVirtual.DelayedCall(delay, MoveCome);
        }
    }

    private void MoveGo()
    {
        if (pathPedestrian)
        {
            // Jumps to the end of comePath before following goPath; if goPath does not begin
            // there, DOPath first walks from this point to goPath's first waypoint.
            transform.position = comePath[comePath.Length - 1];

            // SetLookAt looks 0.01 of the path ahead and treats the model's local back axis as
            // forward; the color only tints the editor gizmo.
            transform.DOPath(goPath, timeTravel, PathType.CatmullRom, PathMode.Full3D, 1, Color.green).SetLookAt(0.01f, Vector3.back).SetEase(Ease.Linear).OnComplete(StartAnimation);
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));

            // Zero-length tween placing the figure at minZ before the timed walk to maxZ.
            transform.DOMoveZ(minZ, 0.0f);
            transform.DOMoveZ(maxZ, timeTravel).SetEase(Ease.Linear).OnComplete(StartAnimation);
        }

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirror of MoveGo: starts at goPath's end, walks comePath, and in the straight case faces the
    /// other way and walks from maxZ to minZ.
    /// </summary>
    private void MoveCome()
    {
        if (pathPedestrian)
        {
            transform.position = goPath[goPath.Length - 1];

            transform.DOPath(comePath, timeTravel, PathType.CatmullRom, PathMode.Full3D, 1, Color.red).SetLookAt(0.01f, Vector3.back).SetEase(Ease.Linear).OnComplete(StartAnimation);
        }
        else
        {
            transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

            transform.DOMoveZ(maxZ, 0.0f);
            transform.DOMoveZ(minZ, timeTravel).SetEase(Ease.Linear).OnComplete(StartAnimation);
        }

        gameObject.SetActive(true);
    }

    private void SetRandomLook()
    {
        // Hidden while children are switched; MoveGo or MoveCome shows it again once the delay
        // elapses.
        gameObject.SetActive(false);

        // Get random variables
        int randomGender = Random.Range(0, 2);
        int randomAge = Random.Range(0, 3);
        int randomEye = Random.Range(0, eyesGroup.childCount);
        int randomClothes = Random.Range(0, introClothes.Length);
        int randomBeard = Random.Range(0, beardGroup.childCount);
        // Hair indices 0 to 5 serve gender 0 and 6 to 11 serve gender 1, so hairGroup needs at
        // least 12 children; hair color 0 to 2 is forced to 2 for age 2.
        int randomHair = Random.Range(0, 6);
        int randomHairColor = Random.Range(0, 3);

        // Check woman
        if (randomGender == 1)
        {
            // Disable beard
            randomBeard = 0;

            // Random woman's hair
            randomHair = Random.Range(6, 12);
        }

        // Check elder
        if (randomAge == 2)
        {
            // White hair
            randomHairColor = 2;
        }

        // Select clothes
        while (true)
        {
            // Retries until the drawn clothes carry the flag for the chosen gender. If no
            // IntroClothes component has that flag, this loop never exits.
            randomClothes = Random.Range(0, introClothes.Length);

            if (introClothes[randomClothes].isManClothes && randomGender == 0)
            {
                break;
            }

            if (introClothes[randomClothes].isWomanClothes && randomGender == 1)
            {
                break;
            }
        }

        // Apply hair colors
        for (int i = 0; i < hairGroup.childCount; i++)
        {
            bool anActiveHair = i == randomHair;

            hairGroup.GetChild(i).gameObject.SetActive(anActiveHair);

            if (anActiveHair)
            {
                for (int j = 0; j < hairGroup.GetChild(i).childCount; j++)
                {
                    hairGroup.GetChild(i).GetChild(j).gameObject.SetActive(j == randomHairColor);
                }
            }
        }

        // Apply beards
        for (int i = 0; i < beardGroup.childCount; i++)
        {
            bool anActiveBeard = i == randomBeard;

            beardGroup.GetChild(i).gameObject.SetActive(anActiveBeard);

            if (anActiveBeard)
            {
                for (int j = 0; j < beardGroup.GetChild(i).childCount; j++)
                {
                    // Beards reuse randomHairColor so beard and hair share a color; gender 1
                    // always gets beard index 0.
                    beardGroup.GetChild(i).GetChild(j).gameObject.SetActive(j == randomHairColor);
                }
            }
        }

        // Select Age
        for (int i = 0; i < 3; i++)
        {
            // Each skin group needs at least three children, one per age, and only the one at
            // randomAge stays active.
            neckGroup.GetChild(i).gameObject.SetActive(i == randomAge);
            headGroup.GetChild(i).gameObject.SetActive(i == randomAge);
            leftHandsGroup.GetChild(i).gameObject.SetActive(i == randomAge);
            rightHandsGroup.GetChild(i).gameObject.SetActive(i == randomAge);
            leftLegsGroup.GetChild(i).gameObject.SetActive(i == randomAge);
            rightLegsGroup.GetChild(i).gameObject.SetActive(i == randomAge);

            if (randomGender == 0)
            {
                // The first two children of every head variant are on for gender 0 and off for
                // gender 1.
                headGroup.GetChild(i).GetChild(0).gameObject.SetActive(true);
                headGroup.GetChild(i).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                headGroup.GetChild(i).GetChild(0).gameObject.SetActive(false);
                headGroup.GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }

        // Select Eye
        for (int i = 0; i < eyesGroup.childCount; i++)
        {
            eyesGroup.GetChild(i).gameObject.SetActive(i == randomEye);
        }

        // Select Clothes
        for (int i = 0; i < introClothes.Length; i++)
        {
            introClothes[i].SetVisible(i == randomClothes);
        }
    }

    private void OnDestroy()
    {
        // DOKill stops the tweens targeting this transform; the delayed call is not tied to it, so
        // it is killed separately.
        transform.DOKill();

        if (delayedCall != null)
        {
            delayedCall.Kill();
        }
    }

    private void Awake()
    {
        // Filled in Awake so the array exists before Start first calls SetRandomLook; the clothes
        // variants are IntroClothes components on this same GameObject.
        introClothes = GetComponents<IntroClothes>();
    }

    private void Start()
    {
        StartAnimation();
    }
}
