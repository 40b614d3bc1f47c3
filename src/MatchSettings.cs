/*
 * Holds the match and preference choices shared by the menus: who controls each side, their
 * materials, ball and arena, and the sound and music flags. The Players, PlayerSideSelect,
 * Player0ai and Player1ai setters all rerun CreatePlayers, which rederives both AI flags from the
 * player mode and side. Sound and music flags are loaded from PlayerPrefs in Awake and written
 * back by SaveSettings. Human materials come from the swipe controls of playerSettingsMenu, while
 * AI materials are drawn afresh from aiMaterials on every GetMaterial call.
 */
using UnityEngine;

public class MatchSettings : MonoBehaviour
{

    /// <summary>
    /// Number of draws a random material pick gets before it gives up.
    /// </summary>
    private const int maxRandom = 4;

    public bool isQuick;

    public PlayerSettingsMenuScreen playerSettingsMenu;

    public BallContainer ballContainer;

    public MeshRenderer arenaMeshRenderer;

    public Material playerDefaultMaterial;

    // materials for the AI to choose from, and make sure it seems random
    public Material[] aiMaterials;

    private Material[] playerMaterials;

    // only one player, or both human?
    private PlayerSetting players;

    // which side is player when playing against cpy? index of menu screen.
    private int playerSideSelect;

    // who is controlling the left player
    private bool player0ai;

    private DifficultySetting player0AiDifficulty;

    // who is controlling the right player
    private bool player1ai;
    private DifficultySetting player1AiDifficulty;

    public bool soundEffectsOn;
    public bool musicOn;

    public PlayerSetting Players
    {
        get
        {
            return players;
        }
        set
        {
            players = value;
            CreatePlayers();
        }
    }

    public int PlayerSideSelect
    {   
        get
        {
            return playerSideSelect;
        }
        set
        {
            playerSideSelect = value;
            CreatePlayers();
        }
    }

    public bool Player0ai
    {
        get
        {
            return player0ai;
        }
        set
        {
            player0ai = value;
            // CreatePlayers runs right after, so under Multiplayer or YouVsComputer this
            // assignment is overwritten by the mode.
            CreatePlayers();
        }
    }

    public DifficultySetting Player0AiDifficulty
    {
        get
        {
            return player0AiDifficulty;
        }
        set
        {
            player0AiDifficulty = value;
        }
    }

    public bool Player1ai
    {
        get
        {
            return player1ai;
        }
        set
        {
            player1ai = value;
            CreatePlayers();
        }
    }

    public DifficultySetting Player1AiDifficulty
    {
        get
        {
            return player1AiDifficulty;
        }
        set
        {
            player1AiDifficulty = value;
        }
    }

    public bool SoundEffectsOn
    {
        get
        {
            return soundEffectsOn;
        }
        set
        {
            soundEffectsOn = value;
        }
    }

    public bool MusicOn
    {
        get
        {
            return musicOn;
        }
        set
        {
            musicOn = value;
            // Only this setter notifies Sounds; Awake writes the musicOn field directly, so
            // loading the preference does not start or stop music.
            Sounds.GetInstance().SetMusic(value);
        }
    }
    
	public void Awake () {
        // Goes through the setter, so with playerSideSelect still 0 player 0 is human and player 1
        // is AI.
        Players = PlayerSetting.YouVsComputer;
        // Allocated before ResetMaterialSettings, which indexes it.
        playerMaterials = new Material[2];
        ResetMaterialSettings();

        bool createdSetting = false;
        // The call sits left of || so it runs for both settings even once createdSetting is true.
        createdSetting = GetOrCreatePlayerSetting(out soundEffectsOn, "allSoundOn") || createdSetting;
        createdSetting = GetOrCreatePlayerSetting(out musicOn, "musicOn") || createdSetting;

        if (createdSetting)
            PlayerPrefs.Save();
	}

    public void CreateRandomSetting()
    {
        // fill material
        ResetMaterialSettings();

        if (!player0ai)
        {
            playerMaterials[0] = (Material) playerSettingsMenu.swipe0Player.GetRandomItem();
        }
        if (!player1ai)
        {
            // Up to maxRandom draws; a draw is kept only if its name differs from player 0's, so
            // with player 0 on material A and four draws of A, player 1 keeps the default.
            for (int i = 0; (playerMaterials[1] == null || playerMaterials[1] == playerDefaultMaterial) && i < maxRandom; i++ )
            {
                Material generatedHumanMat = (Material)playerSettingsMenu.swipe1Player.GetRandomItem();

                if (generatedHumanMat.name != playerMaterials[0].name)
                    playerMaterials[1] = generatedHumanMat;
            }

            if (playerMaterials[1] == null)
                playerMaterials[1] = playerDefaultMaterial;
        }
        
        // fill ball
        SetBall((GameObject)playerSettingsMenu.swipe0Ball.GetRandomItem());

        // fill level
        SetArenaMaterial((Material)playerSettingsMenu.swipe0Level.GetRandomItem());
    }

    // return a random material based on another
    private Material GenerateRandomPlayerMaterial(Material[] mats, int player, int enemy)
    {
        Material result = null;
        // Draws from aiMaterials until one differs by name from the enemy's entry in
        // playerMaterials and is not the default, for at most maxRandom draws; a rejected draw
        // leaves the previous result.
        for (int i = 0; (result == null || result == playerDefaultMaterial) && i < maxRandom; i++)
        {
            int rand = Random.Range(0, aiMaterials.Length);
            if (aiMaterials[rand].name != playerMaterials[enemy].name)
                result = aiMaterials[rand];
        }

        if (result == null)
            result = playerDefaultMaterial;

        return result;
    }

    public Material GetMaterial(int player)
    {
        // AI sides get a new random pick on each call, so two calls can return different
        // materials.
        if (player == 0 && player0ai)
            return GenerateRandomPlayerMaterial(aiMaterials, 0, 1);
        else if (player == 1 && player1ai)
            return GenerateRandomPlayerMaterial(aiMaterials, 1, 0);
        else
        {
            if (playerMaterials[player] != null)
                return playerMaterials[player];
            else
                return playerDefaultMaterial;
        }
    }

    public void ResetMaterialSettings() {
        playerMaterials[0] = playerMaterials[1] = playerDefaultMaterial;
    }

    public void SetMaterial(int player, Material mat)
    {
        playerMaterials[player] = mat;
    }

    public void SetBall(GameObject ball)
    {
        ballContainer.PrepareBallForUse(ball);
    }

    public void SetArenaMaterial(Material mat)
    {
        arenaMeshRenderer.material = mat;
    }
	
    public void SaveSettings() {
        // Stored as 1 or 0 to match GetOrCreatePlayerSetting, which treats only 1 as on.
        PlayerPrefs.SetInt("allSoundOn", soundEffectsOn ? 1 : 0);
        PlayerPrefs.SetInt("musicOn", musicOn ? 1 : 0);
        PlayerPrefs.Save();
    }

    // true if the setting had to be created
    private bool GetOrCreatePlayerSetting(out bool setting, string name)
    {
        bool createdSetting = false;
        if (PlayerPrefs.HasKey(name))
        {
            setting = PlayerPrefs.GetInt(name) == 1;
        }
        else
        {
            // create
            setting = true;
            // A missing key defaults to on and is written at once; Awake saves only if some key
            // was created.
            PlayerPrefs.SetInt(name, 1);
            createdSetting = true;
        }
        return createdSetting;
    }

    /// <summary>
    /// Other PlayerSetting values leave both flags unchanged. Example: YouVsComputer with
    /// playerSideSelect 1 gives player0ai true and player1ai false, so the human controls the right
    /// player.
    /// </summary>
    private void CreatePlayers() {
        if (players == PlayerSetting.Multiplayer) {
            player0ai = player1ai = false;
        } else if(players == PlayerSetting.YouVsComputer) {
            // only one player is "ai"

            if (playerSideSelect == 0) {
                player0ai = false;
                player1ai = true;
            } else {
                player0ai = true;
                player1ai = false;
            }
        }
    }
}
