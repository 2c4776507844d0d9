/*
 * Draws a debug form with Unity's immediate-mode GUI that lets a tester view and overwrite player
 * totals and force win outcomes before starting the slot scene. Start copies the current totals
 * from GameStatsManager, GameSaveManager and LevelManager into editable strings. OnGUI redraws the
 * whole form on every GUI event against a fixed 320 by 480 canvas that is scaled to the real
 * screen. Edits stay in the fields until Save parses them and writes them back into the managers.
 * LoadGame switches to the SlotGame scene, and GetPrefs fetches a text dump that is shown in a
 * scrolling panel.
 */
using UnityEngine;

/// <summary>
/// Start and OnGUI also run in the editor outside play mode, so the form draws there and Start's
/// manager reads happen there as well.
/// </summary>
[ExecuteInEditMode]

public class GameTestScreen : MonoBehaviour {

	/// <summary>
	/// Size of the virtual canvas that every rectangle below is laid out on; OnGUI scales it to the
	/// real screen.
	/// </summary>
	private int m_screenWidth;
	private int m_screenHeight;

	/// <summary>
	/// Running y position of the next row. It is reset at the top of each OnGUI because Unity calls
	/// OnGUI several times per frame for layout, repaint and input, and every pass must place the
	/// rows at the same positions.
	/// </summary>
	private float m_cursorPosY;
	private Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Left margin, set in Start to 5% of the canvas width, which is 16 units.
	/// </summary>
	private float m_offset;

	// param for test info
	private string m_spins;
	/// <summary>
	/// Totals are kept as text so the user can type freely; nothing is parsed until Save is
	/// pressed.
	/// </summary>
	private string m_coins;
	private string m_candy;
	private string m_jackpots;
	private string m_levelXP;

	private bool m_getJackpot ;
	private bool m_getMegaWin;
	private bool m_getBigWin;

	private bool m_freeSpins;
	/// <summary>
	/// Index of the cell chosen in the free-spin grid. On Save it is cast straight to MatchType, so
	/// the order of names in m_freeSpinTypes must follow the enum's numeric values.
	/// </summary>
	private int m_currenFreeSpinType;
	private string[] m_freeSpinTypes;

	private bool m_BonusGame;
	private int m_currenBonusGameType;
	private string[] m_BonusGameTypes;

	// stats play pref values
	private string m_prefsString;
	/// <summary>
	/// Scroll offset of the inner prefs panel, kept separate from the outer form's scrollPosition.
	/// </summary>
	private Vector2 m_prefScrollPos;
	
	public Font m_font;
	
	// Use this for initialization
	void Start () {

		m_cursorPosY = 0.0f;
		
		m_screenWidth = 320;
		m_screenHeight = 480;
		
		scrollPosition = Vector2.zero;
		m_offset = m_screenWidth * 0.05f;
		
		m_spins = GameStatsManager.Instance.TotalSpins.ToString();
		m_coins = GameSaveManager.Instance.TotalCoins.ToString(); 
		m_candy = GameSaveManager.Instance.TotalCandy.ToString();
		m_jackpots = GameStatsManager.Instance.TotalJackpots.ToString();
		m_levelXP = LevelManager.Instance.TotalXP.ToString();

		m_getJackpot = false;
		m_getMegaWin = false;
		m_getBigWin = false;

		m_prefsString = string.Empty;

		// Each two-entry array drives a selection grid with one column per entry.
		m_freeSpinTypes = new string []{MatchType.Normal.ToString(), 
										MatchType.Scattered.ToString()};

		m_BonusGameTypes = new string []{MatchType.Normal.ToString(), 
										MatchType.Scattered.ToString()};


	}
	
	void OnGUI () {
		
		GUI.skin.font = m_font;
		
		// Scales the canvas to the real screen on each axis separately. On a 640x960 screen one
		// unit is two pixels; a screen with another aspect ratio stretches the form rather than
		// letterboxing it.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, 
		                new Vector3(((float)Screen.width / m_screenWidth), ((float)Screen.height / m_screenHeight), 1.0f));
		
		
		GUI.BeginGroup(new Rect(0, 0, m_screenWidth, m_screenHeight));
		// The view rect and the content rect are the same size, and every widget below is placed
		// in canvas units inside it.
		scrollPosition = GUI.BeginScrollView (new Rect(0 , 0, m_screenWidth, m_screenHeight)/*vertical viewRect*/,
		                                      scrollPosition/*content offset*/,
		                                      new Rect (0.0f, 0.0f, m_screenWidth, m_screenHeight)/*totalRect*/);
		
		// First row starts at 9.6 units, and each row is 24 units tall (5% of 480). Spins lands at
		// 9.6, Coins at 33.6, and so on down to BonusGame at 225.6.
		m_cursorPosY = m_screenHeight * 0.02f;
		
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Spins");
		
		// TextField returns the possibly edited text on every event, so assigning it back is what
		// keeps the user's typing between frames.
		m_spins = GUI.TextField(new Rect(m_screenWidth * 0.5f,
		                                 m_cursorPosY,
		                                 m_screenWidth * 0.4f,
		                                 m_screenHeight * 0.05f),
		                        m_spins);

		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Coins");
		
		m_coins = GUI.TextField(new Rect(m_screenWidth * 0.5f,
		                                 m_cursorPosY,
		                                 m_screenWidth * 0.4f,
		                                 m_screenHeight * 0.05f),
		                        m_coins);

		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Candy");
		
		m_candy = GUI.TextField(new Rect(m_screenWidth * 0.5f,
		                                 m_cursorPosY,
		                                 m_screenWidth * 0.4f,
		                                 m_screenHeight * 0.05f),
		                        m_candy);
		
		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Jackpots");
		m_jackpots = GUI.TextField(new Rect(m_screenWidth * 0.5f,
		                                    m_cursorPosY,
		                                    m_screenWidth * 0.4f,
		                                    m_screenHeight * 0.05f),
		                           m_jackpots);

		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "XP");
		m_levelXP = GUI.TextField(new Rect(m_screenWidth * 0.5f,
		                                   m_cursorPosY,
		                                   m_screenWidth * 0.4f,
		                                   m_screenHeight * 0.05f),
		                          m_levelXP);

		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Get Jackpot");
		// Toggles get an empty caption because the label to their left already names them.
		m_getJackpot = GUI.Toggle(new Rect(m_screenWidth * 0.5f,
		                                   m_cursorPosY,
		                                   m_screenWidth * 0.4f,
		                                   m_screenHeight * 0.05f),
		                          m_getJackpot,
		                          string.Empty);
		
		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Get Mega Win");
		m_getMegaWin = GUI.Toggle(new Rect(m_screenWidth * 0.5f,
		                                   m_cursorPosY,
		                                   m_screenWidth * 0.4f,
		                                   m_screenHeight * 0.05f),
		                          m_getMegaWin,
		                          string.Empty);

		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Get Big Win");
		m_getBigWin = GUI.Toggle(new Rect(m_screenWidth * 0.5f,
		                                  m_cursorPosY,
		                                  m_screenWidth * 0.4f,
		                                  m_screenHeight * 0.05f),
		                         m_getBigWin,
		                         string.Empty);

		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Get FreeSpin");
		// This toggle is narrower (19.2 units) so the type grid at x 192 fits beside it. The grid
		// is 128 wide and ends exactly at the canvas edge, 320.
		m_freeSpins = GUI.Toggle(new Rect(m_screenWidth * 0.5f,
		                                  m_cursorPosY,
		                                  m_screenWidth * 0.06f,
		                                  m_screenHeight * 0.05f),
		                         m_freeSpins,
		                         string.Empty);
		// The grid is drawn only while the toggle is on; the chosen index is kept while it is
		// hidden.
		if(m_freeSpins)
		{
			m_currenFreeSpinType = GUI.SelectionGrid(new Rect(m_screenWidth * 0.6f,
						                                      m_cursorPosY,
						                                      m_screenWidth * 0.4f,
						                                      m_screenHeight * 0.05f),
			                                         m_currenFreeSpinType,
			                                         m_freeSpinTypes,
			                                         m_freeSpinTypes.Length);

		}
		
		m_cursorPosY += m_screenHeight * 0.05f;
		GUI.Label(new Rect(m_offset,
		                   m_cursorPosY,
		                   m_screenWidth * 0.4f,
		                   m_screenHeight * 0.05f),
		          "Get BonusGame");
		m_BonusGame = GUI.Toggle(new Rect(m_screenWidth * 0.5f,
		                                  m_cursorPosY,
		                                  m_screenWidth * 0.06f,
		                                  m_screenHeight * 0.05f),
		                         m_BonusGame,
		                         string.Empty);

		if(m_BonusGame)
		{
			m_currenBonusGameType = GUI.SelectionGrid(new Rect(m_screenWidth * 0.6f,
			                                                   m_cursorPosY,
			                                                   m_screenWidth * 0.4f,
			                                                   m_screenHeight * 0.05f),
			                                          m_currenBonusGameType,
			                                          m_BonusGameTypes,
			                                          m_BonusGameTypes.Length);

		}
		
		// A slightly larger step of 28.8 units puts the prefs panel at y 254.4. At 120 units tall
		// it ends at 374.4, above the button row.
		m_cursorPosY += m_screenHeight * 0.06f;
		// Buttons are pinned at y 412.8 regardless of the cursor. Their x positions work out to 16
		// for Save, 320 - 120 - 80 = 120 for LoadGame and 320 - 8 - 80 = 232 for GetPrefs.
		if (GUI.Button(new Rect(m_offset * 1.0f,
		                        m_screenHeight * 0.86f,
		                        m_screenWidth * 0.25f,
		                        m_screenHeight * 0.04f),
		               "Save"))
		{
			// A failed TryParse leaves its out value at 0, so text such as "12a" is saved as 0
			// rather than rejected.
			int spinNumber = 0;
			int.TryParse(m_spins, out spinNumber);
			
			int jackpotNumber = 0;
			int.TryParse(m_jackpots, out jackpotNumber);
			
			long coinsAmt = 0;
			long.TryParse(m_coins, out coinsAmt);
			
			long candyAmt = 0;
			long.TryParse(m_candy, out candyAmt);
			
			// Coins and candy are parsed as long and written straight into GameSaveManager.
			GameSaveManager.Instance.TotalCandy = candyAmt;
			GameSaveManager.Instance.TotalCoins = coinsAmt;

			// To show JP, MW, BW and free sapin and Bonus game on result screen
			GameStatsManager.Instance.m_getJackPot = m_getJackpot;
			GameStatsManager.Instance.m_getMegaWin = m_getMegaWin;
			GameStatsManager.Instance.m_getBigWin = m_getBigWin;
			GameStatsManager.Instance.m_freeSpins = m_freeSpins;
			GameStatsManager.Instance.m_bonusGame = m_BonusGame;
			// The free-spin type is written only when the toggle is on; otherwise the manager
			// keeps whatever type it already held.
			if(m_freeSpins)
			{
				GameStatsManager.Instance.m_freeSpinsType = (MatchType)m_currenFreeSpinType;
			}
				
			GameStatsManager.Instance.SaveTestInfo(spinNumber,jackpotNumber);

			if(m_BonusGame)
			{
				// The bonus type is assigned after SaveTestInfo has already run, while the
				// free-spin type is assigned before it.
				GameStatsManager.Instance.m_bonusMatchType = (MatchType)m_currenBonusGameType;
			}

			int levelXP = 0;
			int.TryParse(m_levelXP, out levelXP);
			// XP goes to LevelManager and SaveLevelData is then called; the same 0 rule applies to
			// text that fails to parse.
			LevelManager.Instance.TotalXP = levelXP;
			LevelManager.Instance.SaveLevelData();
		}
		else if (GUI.Button(new Rect(m_screenWidth - m_offset * 7.5f - m_screenWidth * 0.25f,
		                             m_screenHeight * 0.86f,
		                             m_screenWidth * 0.25f,
		                             m_screenHeight * 0.04f),
		                    "LoadGame"))
		{
			// LoadLevel loads a scene by name, so a scene called SlotGame must be in the build
			// settings.
			Application.LoadLevel("SlotGame");
		}
		else if (GUI.Button(new Rect(m_screenWidth - m_offset * 0.5f - m_screenWidth * 0.25f,
		                             m_screenHeight * 0.86f,
		                             m_screenWidth * 0.25f,
		                             m_screenHeight * 0.04f),
		                    "GetPrefs"))
		{
			m_prefsString = GameStatsManager.Instance.GetPlayerPrefString();
		}

		// The content is 1.8 times the canvas width and 3 times its height, so a long prefs dump
		// can scroll on both axes inside a view a quarter of the canvas tall.
		m_prefScrollPos = GUI.BeginScrollView(new Rect(0,
		                                               m_cursorPosY,
		                                               m_screenWidth,
		                                               m_screenHeight * 0.25f),
		                                      m_prefScrollPos,
		                                      new Rect (0.0f, 0.0f, m_screenWidth * 1.8f, m_screenHeight * 3));
		GUI.Label(new Rect(m_offset,
		                   0,
		                   m_screenWidth * 1.6f,
		                   m_screenHeight * 2.8f),
		          m_prefsString);
		// End calls close in the reverse order of the Begin calls, inner scroll view first, then
		// the outer scroll view, then the group. Unbalanced pairs make IMGUI report errors.
		GUI.EndScrollView();
		
		GUI.EndScrollView();
		GUI.EndGroup();
	}
}
