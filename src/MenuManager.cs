/*
 * Runs a car-selection and upgrade menu whose state lives in PlayerPrefs. Start loads ownership
 * and four upgrade levels for six cars into per-car arrays. After that, the arrows, the buy button
 * and the upgrade buttons all act on the car at index currcar. Every purchase writes the Money key
 * and the matching per-car key at once, and Display redraws the money text, the level cells and
 * the cost labels from the arrays. GotoGame saves all the arrays, the chosen mode and the car,
 * then loads scene 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    [Header("UpGradeCells")]
    public GameObject[] Acceleration;
    public GameObject[] MaxSpeed;
    public GameObject[] Handleability;
    public GameObject[] Prestige;
    /// <summary>
    /// Each of these arrays is indexed by car, 0 to 5. BoughtCar holds 1 for owned and 0 for not
    /// owned. Each upgrade array holds a level from 0 up to the cap of 5, which BuyUpgrade
    /// enforces.
    /// </summary>
    int[] BoughtCar = new int[6];
    int[] AccelerationUpgrade = new int[6];
    int[] MaxSpeedUpgrade = new int[6];
    int[] HandleabilityUpgrade = new int[6];
    int[] PrestigeUpgrade = new int[6];

    [Header("CarImages")]
    public GameObject[] carImage; 

    [Header("ChoiceArrows")]
    public GameObject ArrowL; 
    public GameObject ArrowR;

    [Header("MoneyText")]
    public Text moneyText;

    [Header("ButtonBuyACar")]
    public Button buyaCar;

    [Header("ButtonSetRegime")]
    public GameObject BtnSetRegime; 

    [Header("TextCostUpgrade")]
    public Text AccelUpgradeCost; 
    public Text MaxspeedUpgradeCost; 
    public Text HandleUpgradeCost; 
    public Text PrestigeUpgradeCost; 

    [Header("BtnUpgrade")]
    public GameObject btn_accel; 
    public GameObject btn_maxspeed; 
    public GameObject btn_handle; 
    public GameObject btn_prestige; 

    /// <summary>
    /// Index of the car on screen. CarChoice keeps it between 0 and 5.
    /// </summary>
    int currcar = 0;

    public Button btnMusic;
    public Text textMusic;

    public void Youtube()
    {
        Application.OpenURL("https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER?sub_confirmation=1");
    }
    public void Rewarding1()
    {
        // Adds 100 to the saved balance, then redraws so the money text and cost labels match.
        PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + 100);
        Display();
    }

    GBNHZshow lanridor;  
     
    // Start is called before the first frame update
    void Start()
    {
        // Kept for BuyACar and calcAdds, which both call ShowNow on it.
        lanridor=FindObjectOfType<GBNHZshow>();
        if (!PlayerPrefs.HasKey("Money"))
        {
            // Gives a first run a zero balance before anything reads Money.
            PlayerPrefs.SetInt("Money", 0);
        }
        // Loading must come before CalcUpGrade and ShowCostUpgrade, because both read the per-car
        // arrays.
        LoadPP();
        CalcUpGrade(); 
        // currcar starts at 0, so there is nothing to the left; ArrowR is left as set in the
        // scene.
        ArrowL.SetActive(false);
        Display();

        CloseBtnBuyCar();
        ShowCostUpgrade(); 

        btnMusic.onClick.AddListener(() =>
        {
            // The music button only flips whether this label is visible.
            textMusic.gameObject.SetActive(!textMusic.gameObject.activeSelf);
        });
    }

    void ShowCostUpgrade()
    { 
        // Cost is 100 × (car index + 1) × (current level + 1). For example, car 2 at level 3 costs
        // 100 × 3 × 4 = 1200. BuyUpgrade uses the same formula for its check and deduction.
        AccelUpgradeCost.text =  (100 * (currcar + 1) *(AccelerationUpgrade[currcar] + 1)).ToString();
        MaxspeedUpgradeCost.text = (100 * (currcar + 1) * (MaxSpeedUpgrade[currcar] + 1)).ToString();
        HandleUpgradeCost.text = (100 * (currcar + 1) * (HandleabilityUpgrade[currcar] + 1)).ToString();
        PrestigeUpgradeCost.text = (100 * (currcar + 1) * (PrestigeUpgrade[currcar] + 1)).ToString();

        // An unowned car hides every cost label, upgrade button and the mode button.
        if (BoughtCar[currcar] == 0)
        {
            AccelUpgradeCost.gameObject.SetActive(false);
            MaxspeedUpgradeCost.gameObject.SetActive(false); 
            HandleUpgradeCost.gameObject.SetActive(false);
            PrestigeUpgradeCost.gameObject.SetActive(false);

            btn_accel.SetActive(false);
            btn_maxspeed.SetActive(false);
            btn_handle.SetActive(false);
            btn_prestige.SetActive(false);

            BtnSetRegime.SetActive(false);
        }
        else
        {
            AccelUpgradeCost.gameObject.SetActive(true);
            MaxspeedUpgradeCost.gameObject.SetActive(true);
            HandleUpgradeCost.gameObject.SetActive(true);
            PrestigeUpgradeCost.gameObject.SetActive(true);

            btn_accel.SetActive(true);
            btn_maxspeed.SetActive(true);
            btn_handle.SetActive(true);
            btn_prestige.SetActive(true);

            BtnSetRegime.SetActive(true);
        }


        //Выбивать размер покупки
        if (AccelerationUpgrade[currcar] == 5)
        {
            AccelUpgradeCost.text = string.Empty;
            btn_accel.SetActive(false);
        }

        if (MaxSpeedUpgrade[currcar] == 5)
        {
            MaxspeedUpgradeCost.text = string.Empty;
            btn_maxspeed.SetActive(false);
        }

        if (HandleabilityUpgrade[currcar] == 5)
        {
            HandleUpgradeCost.text = string.Empty;
            btn_handle.SetActive(false);
        }

        if (PrestigeUpgrade[currcar] == 5)
        {
            PrestigeUpgradeCost.text = string.Empty;
            btn_prestige.SetActive(false);
        }
    }

    /// <summary>
    /// q of 1 moves right and q of 0 moves left; a move past either end is ignored. Any other q
    /// leaves currcar unchanged but still refreshes the arrows and panels.
    /// </summary>
    public void CarChoice(int q)
    {
        if (q == 1 && currcar < 5)
        {
            // The next image is shown before the current one is hidden, and only then does currcar
            // change, so both indexes point at the right images.
            carImage[currcar+1].SetActive(true);
            carImage[currcar].SetActive(false);
            currcar += 1;
        }

        if (q == 0 && currcar > 0)
        {
            carImage[currcar-1].SetActive(true);
            carImage[currcar].SetActive(false);
            currcar -= 1;
        }

         

        // Hides each arrow at its end of the range 0 to 5.
        if (currcar == 5)
        {
            ArrowR.SetActive(false);
        }
        else
        {
            ArrowR.SetActive(true);
        }

        if (currcar == 0)
        {
            ArrowL.SetActive(false);
        }
        else
        {
            ArrowL.SetActive(true);
        }


        // Redraws the cells, the buy button and the costs for the newly selected car.
        CalcUpGrade();
        CloseBtnBuyCar();
        ShowCostUpgrade();

    }

    void CalcUpGrade()
    {
        for (int i = 0; i < Acceleration.Length; i++)
        {
            // Each cell starts with its frame hidden. Cells with an index below currcar + 5 then
            // get the frame shown and the fill hidden.
            Acceleration[i].transform.GetChild(0).gameObject.SetActive (false);

            if (i < currcar + 5)
            {
                Acceleration[i].transform.GetChild(0).gameObject.SetActive(true);  
                Acceleration[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);  
            }

            // Cells with an index below currcar plus the car's level also get the cell itself, the
            // frame and the fill set active. Nothing in this method ever deactivates the cell
            // object itself.
            if (i < currcar + AccelerationUpgrade[currcar])
            {
                Acceleration[i].SetActive(true);
                Acceleration[i].transform.GetChild(0).gameObject.SetActive(true);

                Acceleration[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);  
            }
        }

        for (int i = 0; i < MaxSpeed.Length; i++)
        {
            MaxSpeed[i].transform.GetChild(0).gameObject.SetActive(false);

            if (i < currcar + 5)
            {
                MaxSpeed[i].transform.GetChild(0).gameObject.SetActive(true);
                MaxSpeed[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

            if (i < currcar + MaxSpeedUpgrade[currcar])
            {
                MaxSpeed[i].SetActive(true);
                MaxSpeed[i].transform.GetChild(0).gameObject.SetActive(true);

                MaxSpeed[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < Handleability.Length; i++)
        {
            Handleability[i].transform.GetChild(0).gameObject.SetActive(false);

            if (i < currcar + 5)
            {
                Handleability[i].transform.GetChild(0).gameObject.SetActive(true);
                Handleability[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

            if (i < currcar + HandleabilityUpgrade[currcar])
            {
                Handleability[i].SetActive(true);
                Handleability[i].transform.GetChild(0).gameObject.SetActive(true);

                Handleability[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < Prestige.Length; i++)
        {
            Prestige[i].transform.GetChild(0).gameObject.SetActive(false);

            if (i < currcar + 5)
            {
                Prestige[i].transform.GetChild(0).gameObject.SetActive(true);
                Prestige[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }

            if (i < currcar + PrestigeUpgrade[currcar])
            { 
                Prestige[i].SetActive(true);
                Prestige[i].transform.GetChild(0).gameObject.SetActive(true);

                Prestige[i].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// i selects the stat: 1 acceleration, 2 max speed, 3 handling, 4 prestige. Nothing happens
    /// when money is short or the level is already 5. Money and the new level are written to
    /// PlayerPrefs at once.
    /// </summary>
    public void BuyUpgrade(int i)
    {
        // Each branch checks the price against the balance and the level cap of 5. It then deducts
        // the price using the pre-increment level, so the cost shown before the click is the one
        // charged, and raises and saves the level.
        if (i == 1 && (100 * (currcar + 1) * (AccelerationUpgrade[currcar] + 1)) <= PlayerPrefs.GetInt("Money") && AccelerationUpgrade[currcar] < 5)
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - (100 * (currcar + 1) * (AccelerationUpgrade[currcar] + 1)));
            AccelerationUpgrade[currcar] += 1;
            PlayerPrefs.SetInt("AccelerationUpgrade" + currcar, AccelerationUpgrade[currcar]);
            Display();
        }
        if (i == 2 && (100 * (currcar + 1) * (MaxSpeedUpgrade[currcar] + 1)) <= PlayerPrefs.GetInt("Money") && MaxSpeedUpgrade[currcar] < 5)
        { 
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - (100 * (currcar + 1) * (MaxSpeedUpgrade[currcar] + 1)));
            MaxSpeedUpgrade[currcar] += 1;
            PlayerPrefs.SetInt("MaxSpeedUpgrade" + currcar, MaxSpeedUpgrade[currcar]);
            Display();
        }
        if (i == 3 && (100 * (currcar + 1) * (HandleabilityUpgrade[currcar] + 1)) <= PlayerPrefs.GetInt("Money") && HandleabilityUpgrade[currcar] < 5)
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - (100 * (currcar + 1) * (HandleabilityUpgrade[currcar] + 1)));
            HandleabilityUpgrade[currcar] += 1;
            PlayerPrefs.SetInt("HandleabilityUpgrade" + currcar, HandleabilityUpgrade[currcar]);
            Display();
        }
        if (i == 4 && (100 * (currcar + 1) * (PrestigeUpgrade[currcar] + 1)) <= PlayerPrefs.GetInt("Money") && PrestigeUpgrade[currcar] < 5)
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - (100 * (currcar + 1) * (PrestigeUpgrade[currcar] + 1)));
            PrestigeUpgrade[currcar] += 1;
            PlayerPrefs.SetInt("PrestigeUpgrade" + currcar, PrestigeUpgrade[currcar]);
            Display();
        }
    }

    /// <summary>
    /// A car costs currcar × 10000, so car 0 is free and car 3 costs 30000. Ownership is saved
    /// straight away.
    /// </summary>
    public void BuyACar()
    {
        // A car that is already owned can still be bought again here; only the hidden button
        // prevents that.
        if (PlayerPrefs.GetInt("Money") >= currcar * 10000)
        {
            PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") - currcar * 10000);
            BoughtCar[currcar] = 1;
            PlayerPrefs.SetInt("BoughtCar" + currcar, 1);
            // Hides the same objects that CloseBtnBuyCar hides for an owned car, so the screen
            // matches without another refresh.
            buyaCar.gameObject.SetActive(false); 
            carImage[currcar].transform.GetChild(0).gameObject.SetActive(false); 
            Display();
            // Called only after a successful purchase.
            lanridor.ShowNow();
        }
    }

    /// <summary>
    /// Shows the buy button and the image overlay only while the current car is unowned.
    /// </summary>
    void CloseBtnBuyCar()
    { 
        if (BoughtCar[currcar] == 1)
        {
            buyaCar.gameObject.SetActive(false);
            carImage[currcar].transform.GetChild(0).gameObject.SetActive(false); 
        }
        else
        {
            buyaCar.gameObject.SetActive(true);
            carImage[currcar].transform.GetChild(0).gameObject.SetActive(true); 
        }
    } 

    /// <summary>
    /// Called after every change to the balance. It also redraws the cells and costs, which read
    /// currcar, so it always reflects the car on screen.
    /// </summary>
    public void Display()
    {
        moneyText.text = PlayerPrefs.GetInt("Money").ToString();
        CalcUpGrade();
        ShowCostUpgrade();
    }

    // Update is called once per frame
    void Update()
    {
         
    }

    public void Exit()
    {
        Application.Quit(); 
    }

    void LoadPP()
    {
        // Any key that is missing is written as 0 so later reads find it. Every array has six
        // slots, so BoughtCar.Length serves as the bound for all five loops.
        for (int i = 0; i < BoughtCar.Length; i++)
        {
            if (PlayerPrefs.HasKey("BoughtCar" + i))
            {
                BoughtCar[i] = PlayerPrefs.GetInt("BoughtCar" + i); 
            }
            else
            {
                BoughtCar[i] = 0;
                PlayerPrefs.SetInt("BoughtCar" + i, 0);
            }
        }

        // Car 0 is marked owned on every load, whatever was saved.
        BoughtCar[0] = 1;
        PlayerPrefs.SetInt("BoughtCar" + 0, 1);

        for (int i = 0; i < BoughtCar.Length; i++)
        {
            if (PlayerPrefs.HasKey("AccelerationUpgrade" + i))
            {
                AccelerationUpgrade[i] = PlayerPrefs.GetInt("AccelerationUpgrade" + i);
            }
            else
            {
                AccelerationUpgrade[i] = 0;
                PlayerPrefs.SetInt("AccelerationUpgrade" + i, 0);
            }
        }

        for (int i = 0; i < BoughtCar.Length; i++)
        {
            if (PlayerPrefs.HasKey("MaxSpeedUpgrade" + i))
            {
                MaxSpeedUpgrade[i] = PlayerPrefs.GetInt("MaxSpeedUpgrade" + i);
            }
            else
            {
                MaxSpeedUpgrade[i] = 0;
                PlayerPrefs.SetInt("MaxSpeedUpgrade" + i, 0);
            }
        }
        for (int i = 0; i < BoughtCar.Length; i++)
        {
            if (PlayerPrefs.HasKey("HandleabilityUpgrade" + i))
            {
                HandleabilityUpgrade[i] = PlayerPrefs.GetInt("HandleabilityUpgrade" + i);
            }
            else
            {
                HandleabilityUpgrade[i] = 0;
                PlayerPrefs.SetInt("HandleabilityUpgrade" + i, 0);
            }
        }
        for (int i = 0; i < BoughtCar.Length; i++)
        {
            if (PlayerPrefs.HasKey("PrestigeUpgrade" + i))
            {
                PrestigeUpgrade[i] = PlayerPrefs.GetInt("PrestigeUpgrade" + i);
            }
            else
            {
                PrestigeUpgrade[i] = 0;
                PlayerPrefs.SetInt("PrestigeUpgrade" + i, 0);
            }
        }
    }
    /// <summary>
    /// Writes all five arrays back under the same keys that LoadPP reads.
    /// </summary>
    void SavePP()
    {
        for (int i = 0; i < BoughtCar.Length; i++)
        {
            PlayerPrefs.SetInt("BoughtCar" + i, BoughtCar[i]);
        }
        for (int i = 0; i < AccelerationUpgrade.Length; i++)
        {
            PlayerPrefs.SetInt("AccelerationUpgrade" + i, AccelerationUpgrade[i]);
        }
        for (int i = 0; i < MaxSpeedUpgrade.Length; i++)
        {
            PlayerPrefs.SetInt("MaxSpeedUpgrade" + i, MaxSpeedUpgrade[i]);
        }
        for (int i = 0; i < HandleabilityUpgrade.Length; i++)
        {
            PlayerPrefs.SetInt("HandleabilityUpgrade" + i, HandleabilityUpgrade[i]);
        }
        for (int i = 0; i < PrestigeUpgrade.Length; i++)
        {
            PlayerPrefs.SetInt("PrestigeUpgrade" + i, PrestigeUpgrade[i]);
        }
    }

    public void GotoGame(int i)
    {
        // Saves every array before the scene change, then stores the mode index i and the selected
        // car.
        SavePP();

        PlayerPrefs.SetInt("Regime", i);
        PlayerPrefs.SetInt("currcar", currcar);
        // The event is sent before scene 1 is loaded.
        FindObjectOfType<LANRIDORFlurry>().pSetEventStr("Tap Play Game");
        Application.LoadLevel(1); 
    }

    /// <summary>
    /// Counts calls to calcAdds.
    /// </summary>
    int calc;
     public void calcAdds()
    {
        // The counter climbs from 0 to 8 over eight calls, so ShowNow fires on every ninth call,
        // and the counter then restarts from 0.
        if (calc == 8)
        {
            lanridor.ShowNow();
            calc = 0;
        }
        else
        {
            calc++;
        }
    }
       
}
