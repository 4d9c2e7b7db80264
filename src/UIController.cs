/*
 * Builds the editor's palette: one button per TileType value and one per Character.CharacterType
 * value. The button for the active build choice stays tinted. Start finds the BuildController,
 * subscribes to its build mode event, creates the buttons and then applies the first highlight;
 * this order is required because UpdatePressedButton reads the maps that CreateButtons fills.
 * Clicking a button forwards its type to the BuildController, whose event then re-tints the
 * buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIController : MonoBehaviour
{
    //BUTTONS FOR DESKTOP
    public GameObject uiButtonObject;
    public GameObject Canvas_Buttons;

    public Color PressedButtonColor = Color.red;

    public Dictionary<TileType, GameObject> tileTypeGameObjectMap;
    public Dictionary<Character.CharacterType, GameObject> characterTypeGameObjectMap;

    private BuildController buildController;

    void Start()
    {
        buildController = FindObjectOfType<BuildController>();
        buildController.cbBuildModeChanged += UpdatePressedButton;

        CreateButtons();

        UpdatePressedButton();
    }
    
    void OnDestroy()
    {
        buildController.cbBuildModeChanged -= UpdatePressedButton;
    }

    /// <summary>
    /// A button is tinted only when its type is the current choice and the build mode is its
    /// category. For example, in ground mode every character button is white, even one matching
    /// characterType.
    /// </summary>
    void UpdatePressedButton()
    {
        //TILE BUTTONS
        foreach (TileType type in tileTypeGameObjectMap.Keys)
            if (type == buildController.tileType && buildController.buildMode == BuildController.BuildMode.ground)
                tileTypeGameObjectMap[type].GetComponent<Image>().color = PressedButtonColor;
            else
                tileTypeGameObjectMap[type].GetComponent<Image>().color = Color.white;
        //CHARACTER BUTTONS
        foreach (Character.CharacterType type in characterTypeGameObjectMap.Keys)
            if (type == buildController.characterType && buildController.buildMode == BuildController.BuildMode.character)
                characterTypeGameObjectMap[type].GetComponent<Image>().color = PressedButtonColor;
            else
                characterTypeGameObjectMap[type].GetComponent<Image>().color = Color.white;
    }

    void CreateButtons()
    {
        //TILE BUTTONS
        tileTypeGameObjectMap = new Dictionary<TileType, GameObject>();
        // Each palette gets its own copy of the Canvas_Buttons prefab under this object. The
        // layout group added to it arranges the buttons, but with child control and force expand
        // off they keep the prefab's own size.
        GameObject tileButtonsCanvas = Instantiate(Canvas_Buttons, gameObject.transform);
        tileButtonsCanvas.name = "Tile_Buttons_Canvas";
        Array tileTypes = Enum.GetValues(typeof(TileType));

        HorizontalLayoutGroup horGroup = tileButtonsCanvas.AddComponent<HorizontalLayoutGroup>();
        horGroup.spacing = 4;
        horGroup.childAlignment = TextAnchor.LowerCenter;
        horGroup.padding = new RectOffset(10, 10, 10, 10);
        horGroup.childForceExpandHeight = false;
        horGroup.childForceExpandWidth = false;
        horGroup.childControlWidth = false;
        horGroup.childControlHeight = false;

        // Enum.GetValues returns every member, so the empty type gets a button too.
        foreach (TileType type in tileTypes)
        {
            GameObject button = Instantiate(uiButtonObject, tileButtonsCanvas.transform);
            button.name = type.ToString();

            button.GetComponent<Image>().sprite = FindObjectOfType<ImagesHandler>().GetTileImageByType(type);
            // The lambda captures the foreach variable, which C# scopes per iteration, so each
            // button sends its own type.
            button.GetComponent<Button>().onClick.AddListener(() => { buildController.SetMode_BuildGround(type); });

            tileTypeGameObjectMap.Add(type, button);
        }

        //CHARACTER BUTTONS
        characterTypeGameObjectMap = new Dictionary<Character.CharacterType, GameObject>();
        GameObject characterButtonsCanvas = Instantiate(Canvas_Buttons, gameObject.transform);
        characterButtonsCanvas.name = "Animal_Buttons_Canvas";

        Array characterTypes = Enum.GetValues(typeof(Character.CharacterType));

        // Character buttons stack in a column aligned to the middle right, while tile buttons sit
        // in a row along the bottom centre.
        VerticalLayoutGroup vertGroup = characterButtonsCanvas.AddComponent<VerticalLayoutGroup>();
        vertGroup.childAlignment = TextAnchor.MiddleRight;
        vertGroup.padding = new RectOffset(10, 10, 10, 10);
        vertGroup.childForceExpandHeight = false;
        vertGroup.childForceExpandWidth = false;
        vertGroup.childControlWidth = false;
        vertGroup.childControlHeight = false;

        foreach (Character.CharacterType type in characterTypes)
        {
            GameObject button = Instantiate(uiButtonObject, characterButtonsCanvas.transform);
            button.name = type.ToString();

            button.GetComponent<Image>().sprite = FindObjectOfType<ImagesHandler>().GetCharacterImageByType(type);
            button.GetComponent<Button>().onClick.AddListener(() => { buildController.SetMode_BuildCharacter(type); });

            characterTypeGameObjectMap.Add(type, button);
        }
    }
}
