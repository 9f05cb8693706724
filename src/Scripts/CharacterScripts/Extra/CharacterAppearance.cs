/*
 * Shows one variant at a time for a character's hair, beard, eyes and skin by switching child
 * objects on and off under containers held by the sibling CharacterProperty. Each feature keeps a
 * current index, and hair colour is shared: the same colour index picks the colour child of the
 * haircut, the beard and the hat replacement hair. The Toggle methods step an index forward and
 * wrap, then call the matching Set method. SetHaircut ends by running the hat logic, so a worn hat
 * always overrides the plain haircut. Awake must cache the CharacterProperty before any setter
 * runs.
 */
using UnityEngine;

/// <summary>
/// The <see cref="CharacterAppearance"/> script allow set the character hair, beard, eyes and skin groups.
/// </summary>
public class CharacterAppearance : MonoBehaviour
{      
    [Space(12)]
    [Header("Replace hair when using Hat")]
    public Transform replaceWithHatHairGroup;

    [Space(12)]
    [Header("Character Skin References")]
    public Transform[] skinGroups;

    [Space(12)]
    [Header("Character Starting Style")]
    public int startingHaircut;
    public int startingBeard;
    public int startingHairColor;
    public int startingEyeColor;
    public int startingSkinColor;

    /// <summary>
    /// A beard value of 0 means no beard, and a value n shows beard child n-1.
    /// </summary>
    public int numBeard { get; private set; } = 0;
    public int hairNum { get; private set; } = 0;
    public int hairColorNum { get; private set; } = 0;
    public int skinColor { get; private set; } = 0;
    public int eyeColorNum { get; private set; } = 0;

    private CharacterProperty character;

    /// <summary>
    /// maxBeards is the beard child count plus one, which adds the no-beard slot. All three limits
    /// stay 0 when their container is null.
    /// </summary>
    private int maxBeards;
    private int maxHairs;
    private int maxHairColors;

    /// <summary>
    /// The wrap value 3 is fixed, and it matches the three children per skin group that
    /// SetSkinColor switches.
    /// </summary>
    public void ToggleSkinColor()
    {
        this.skinColor += 1;

        if (this.skinColor >= 3)
        {
            this.skinColor = 0;
        }

        this.SetSkinColor(skinColor);
    }

    /// <summary>
    /// Example: with 2 beard children maxBeards is 3, so the index cycles 0 (none), 1, 2, 0.
    /// </summary>
    public void ToggleBeard()
    {
        this.numBeard += 1;

        if (numBeard >= maxBeards)
        {
            this.numBeard = 0;
        }

        this.SetBeard(numBeard);
    }


    /// <summary>
    /// When there is no hair container, maxHairs is 0, so the index falls back to 0 and SetHaircut
    /// returns early.
    /// </summary>
    public void ToggleHaircut()
    {
        this.hairNum += 1;

        if (this.hairNum >= maxHairs)
        {
            this.hairNum = 0;
        }

        this.SetHaircut(this.hairNum);
    }

    /// <summary>
    /// maxHairColors is counted from the first haircut only, so every haircut, the beard and the
    /// hat replacement group are expected to have at least that many colour children.
    /// </summary>
    public void ToggleHairColor()
    {
        this.hairColorNum += 1;

        if (this.hairColorNum >= maxHairColors)
        {
            this.hairColorNum = 0;
        }

        this.SetHairColor(this.hairColorNum);
    }


    /// <summary>
    /// The haircut and beard are applied again because both pick their colour child by
    /// hairColorNum. Going through SetHaircut also reruns the hat logic.
    /// </summary>
    public void SetHairColor(int newHairColorNum)
    {
        hairColorNum = newHairColorNum;

        this.SetHaircut(this.hairNum);
        this.UpdateBeardView();
    }

    /// <summary>
    /// With no hair container the index is not stored at all.
    /// </summary>
    public void SetHaircut(int hairCutNum)
    {
        if (this.character.containerHair == null)
        {
            return;
        }

        this.hairNum = hairCutNum;

        // Only the chosen haircut is activated, and inside it only the current colour child.
        // Colour children of the hidden haircuts keep whatever state they had.
        for (int i = 0; i < this.character.containerHair.childCount; i++)
        {
            this.character.containerHair.GetChild(i).gameObject.SetActive(i == this.hairNum);

            if (i == this.hairNum)
            {
                for (int j = 0; j < this.character.containerHair.GetChild(i).childCount; j++)
                {
                    this.character.containerHair.GetChild(i).GetChild(j).gameObject.SetActive(j == this.hairColorNum);
                }
            }
        }

        // This runs last so that a worn hat overrides the haircut just shown.
        this.UpdateHairWithHat();
    }

    /// <summary>
    /// Chooses one of three hat modes: a replacement hair group if one is assigned, otherwise a
    /// swap of haircut index for male characters, otherwise named child objects under the current
    /// haircut and colour.
    /// </summary>
    public void UpdateHairWithHat(bool isReleasingHat = false)
    {
        if (this.character.containerHair == null)
        {
            return;
        }

        //Is hat wearing
        bool isWearingHat = this.character.headInteractable && this.character.headInteractable.hideHairOnWearing;

        // Passing true shows the no-hat view even while headInteractable is still set.
        if (isReleasingHat)
        {
            isWearingHat = false;
        }

        if (this.replaceWithHatHairGroup != null)
        {  
            // The chosen haircut and its colour child are hidden, and the replacement group is
            // shown with the colour child at the same colour index.
            if (isWearingHat)
            {
                this.character.containerHair.GetChild(this.hairNum).gameObject.SetActive(false);
                this.character.containerHair.GetChild(this.hairNum).GetChild(this.hairColorNum).gameObject.SetActive(false);

                this.replaceWithHatHairGroup.gameObject.SetActive(true);
                for (int i = 0; i < replaceWithHatHairGroup.childCount; i++)
                {
                    this.replaceWithHatHairGroup.GetChild(i).gameObject.SetActive(i == this.hairColorNum);
                }
            }
            else
            {
                this.replaceWithHatHairGroup.gameObject.SetActive(false);
                this.character.containerHair.GetChild(this.hairNum).gameObject.SetActive(true);
                this.character.containerHair.GetChild(this.hairNum).GetChild(this.hairColorNum).gameObject.SetActive(true);
            }
        }

        else
        {
            if (this.character.characterGender == CharacterGender.Male)
            {
                // While a hat is worn, haircut child 1 is shown in the current colour in place of
                // hairNum. Without a hat the selection is the same as in SetHaircut.
                if (isWearingHat)
                {
                    for (int i = 0; i < this.character.containerHair.childCount; i++)
                    {
                        this.character.containerHair.GetChild(i).gameObject.SetActive(i == 1);

                        if (i == 1)
                        {
                            for (int j = 0; j < this.character.containerHair.GetChild(i).childCount; j++)
                            {
                                this.character.containerHair.GetChild(i).GetChild(j).gameObject.SetActive(j == this.hairColorNum);
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.character.containerHair.childCount; i++)
                    {
                        this.character.containerHair.GetChild(i).gameObject.SetActive(i == this.hairNum);

                        if (i == this.hairNum)
                        {
                            for (int j = 0; j < this.character.containerHair.GetChild(i).childCount; j++)
                            {
                                this.character.containerHair.GetChild(i).GetChild(j).gameObject.SetActive(j == this.hairColorNum);
                            }
                        }
                    }
                }
            }
            else
            {
                // Any gender other than Male toggles up to three optional children found by name,
                // and any that are missing are skipped.
                Transform hideWithHatObject = this.character.containerHair.GetChild(hairNum).GetChild(this.hairColorNum).Find("HideWithHat");
                Transform visibleWithoutHatObject = this.character.containerHair.GetChild(hairNum).GetChild(this.hairColorNum).Find("VisibleWithoutHat");
                Transform visibleWithHatObject = this.character.containerHair.GetChild(hairNum).GetChild(this.hairColorNum).Find("VisibleWithHat");

                if (hideWithHatObject != null)
                {
                    hideWithHatObject.gameObject.SetActive(!isWearingHat);
                }

                if (visibleWithoutHatObject != null)
                {
                    visibleWithoutHatObject.gameObject.SetActive(!isWearingHat);
                }

                if (visibleWithHatObject != null)
                {
                    visibleWithHatObject.gameObject.SetActive(isWearingHat);
                }
            }
        }
    }

    public void SetBeard(int newBeard)
    {
        this.numBeard = newBeard;
        this.UpdateBeardView();
    }

    /// <summary>
    /// When there is no normal-eyes container, the method returns early and eyeColorNum keeps its
    /// old value. The same index selects among the normal eyes and, if present, the sick eyes.
    /// </summary>
    public void SetEyeColor(int newEyeColor)
    {
        if(character.containerEyesNormal == null)
        {
            return;
        }

        this.eyeColorNum = newEyeColor;

        //Eyes Normal
        for (int i = 0; i < this.character.containerEyesNormal.childCount; i++)
        {
            this.character.containerEyesNormal.GetChild(i).gameObject.SetActive(this.eyeColorNum == i);
        }

        //Eyes Sick
        if (this.character.containerEyesSick != null)
        {
            for (int i = 0; i < this.character.containerEyesSick.childCount; i++)
            {
                this.character.containerEyesSick.GetChild(i).gameObject.SetActive(this.eyeColorNum == i);
            }
        }
    }

    /// <summary>
    /// Every skin group needs at least three children. A value outside 0..2 hides all three. The
    /// sick mouth children are selected by the same index.
    /// </summary>
    public void SetSkinColor(int newSkinColor)
    {
        this.skinColor = newSkinColor;

        //Normal Skin
        for (int i = 0; i < this.skinGroups.Length; i++)
        {
            this.skinGroups[i].GetChild(0).gameObject.SetActive(this.skinColor == 0);
            this.skinGroups[i].GetChild(1).gameObject.SetActive(this.skinColor == 1);
            this.skinGroups[i].GetChild(2).gameObject.SetActive(this.skinColor == 2);
        }

        //Sick Skin
        if(this.character.containerMouthSick != null)
        {
            for (int i = 0; i < this.character.containerMouthSick.childCount; i++)
            {
                this.character.containerMouthSick.GetChild(i).gameObject.SetActive(this.skinColor == i);
            }
        }
    }

    /// <summary>
    /// With numBeard 0 every child is compared to -1, so all beards are hidden. For example,
    /// numBeard 2 shows child 1 with its colour child hairColorNum.
    /// </summary>
    private void UpdateBeardView()
    {
        if (character.containerBeard != null)
        {
            for (int i = 0; i < character.containerBeard.childCount; i++)
            {
                character.containerBeard.GetChild(i).gameObject.SetActive(i == this.numBeard - 1);

                if(i == this.numBeard - 1)
                {
                    for (int j = 0; j < this.character.containerBeard.GetChild(i).childCount; j++)
                    {                       
                        this.character.containerBeard.GetChild(i).GetChild(j).gameObject.SetActive(j == this.hairColorNum);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The limits are read here, once, from the child counts.
    /// </summary>
    private void Awake()
    {
        this.character = GetComponent<CharacterProperty>();

        if(this.character.containerHair != null)
        {
            this.maxHairs = this.character.containerHair.childCount;
            this.maxHairColors = this.character.containerHair.GetChild(0).childCount;
        }

        if(this.character.containerBeard != null)
        {
            this.maxBeards = this.character.containerBeard.childCount + 1;
        }
    }

    /// <summary>
    /// The order matters. SetHairColor redraws the starting haircut and the beard in the starting
    /// colour, and SetBeard then shows the starting beard in that colour.
    /// </summary>
    private void Start()
    {
        this.SetHaircut(startingHaircut);
        this.SetHairColor(startingHairColor);
        this.SetBeard(startingBeard);
        this.SetEyeColor(startingEyeColor);
        this.SetSkinColor(startingSkinColor);
    }
}
