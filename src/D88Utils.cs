/*
 * Static helpers for the game: random numbers and list shuffling, rounding, elapsed time since
 * stored timestamps, culture-aware number and duration text, a blocking connectivity probe,
 * placing objects at screen corners, screenshots, and social reward handlers. Each social handler
 * first calls IsConnectedToInternet. Only when that succeeds does it credit candy through the
 * game's singletons, report an XP event and open its target. CustomLong stores a number as an int
 * count plus a thousands, million or billion scale and prints it in compact form with a K, M or B
 * suffix. GetCustomLongOrFormattedCurrency chooses between that compact form and grouped digits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;

public class D88Utils {
	//Utilities of the game
	
	public enum ScreenPosition{
		TopLeft = 0,
		TopRight,
		BottomLeft,
		BottomRight
	}
	public const string SCREENSHOT_FILENAME = "Screenshot";
	public const int SEVENZEROS = 10000000;

	public D88Utils ()
	{
	}

	/// <summary>
	/// Formats tried in order by GetTimeFromFormattedString: day-month-two-digit-year with a
	/// 24-hour time, then the date alone.
	/// </summary>
	private static string[] DATE_FORMATS = {"dd-MM-yy HH:mm", "dd-MM-yy"};
	
	public static string GetCurrentGameVersion()
	{
		return "1.5.8";
	}

	public static string GetCurrentWhatsNewVersion()
	{
		return "1.4.5";
	}

	public static int GetSyncDataVersionOnDevice()
	{
		return 2;
	}
	
	public static string GetShareMsgSuffix()
	{
		return System.Environment.NewLine+"Android:http://download.example/android"+
			System.Environment.NewLine+"iOS:http://download.example/ios";
	}

	public static string GetDataSyncErrorMsg(DataSyncError errorCode)
	{
			// Fallback text for any error code not matched below.
			string kErrorMsg = "Data Sync Failed! Contact support!";
		
		if( errorCode == DataSyncError.DataVersionHigh ){
			kErrorMsg = "Data Sync Not Possible! Update App!";
		}else if(  errorCode == DataSyncError.NoInternet ){
			kErrorMsg = "Data Sync Not Done! Check Internet!";
		}else if(  errorCode == DataSyncError.Hacker ){
			kErrorMsg = "Data Sync Cannot Be Done! Contact support!";
		}
		
		return  kErrorMsg;
	}
	/// <summary>
	/// Draws the rectangle's four edges in the XY plane at z = 0, each for a single frame.
	/// </summary>
	public static void DrawDebugRectangle(Rect r, Color c)
	{
		Debug.DrawLine (new Vector3 (r.x, r.y), new Vector3 (r.x + r.width, r.y), c);
		Debug.DrawLine (new Vector3 (r.x, r.y+r.height), new Vector3 (r.x + r.width, r.y+r.height), c);
		Debug.DrawLine (new Vector3 (r.x, r.y), new Vector3 (r.x, r.y+r.height), c);
		Debug.DrawLine (new Vector3 (r.x+r.width, r.y), new Vector3 (r.x + r.width, r.y+r.height), c);
	}
	
	/// <summary>
	/// Random.Range's int overload excludes the upper bound, so each draw is 0..999999; "% seed +
	/// 1" maps it to 1..seed. For example, seed 6 gives values from 1 to 6. A seed of 0 throws
	/// DivideByZeroException.
	/// </summary>
	public static int[] GetRandomNumbers (int seed, int size)
	{
		int[] myvalue = new int[size];
		for (int i=0; i<size; i++) {
			myvalue [i] = Random.Range (0, 1000000) % seed + 1;
		}

		return myvalue;
	}


	
	/// <summary>
	/// Same draw as GetRandomNumbers but without the +1, so the result is 0..seed-1.
	/// </summary>
	public static int GetRandomNumber (int seed)
	{
		int value = Random.Range (0, 1000000) % seed;

		return value;
	}

	/// <summary>
	/// Walks n down from Count-1 to 1 and swaps item n with an index k in 0..n-1. k is always below
	/// n, so every step moves an item. Lists with zero or one item are left as they are.
	/// </summary>
	public static void Shuffle<T>(IList<T> list)
	{
		int n = list.Count; 
		while (n > 1) {
			n--; 
			int k = Random.Range(0, 1000) % n;
			T value = list[k]; 
			list[k] = list[n]; 
			list[n] = value; 
		}
	}
	
	/// <summary>
	/// Scales, rounds to the nearest int, and scales back. For example, 3.14159 with 2 digits gives
	/// 314.159, then 314, then 3.14.
	/// </summary>
	public static float RoundToFloat(float value, int digitsAfterDecimal){
		float newValue = Mathf.RoundToInt(Mathf.Pow(10,digitsAfterDecimal)*value);
		newValue /= Mathf.Pow(10,digitsAfterDecimal);
		return newValue;
	}
	
	public static System.TimeSpan GetTimeDiffForStoredTimerString(string timerString)
	{
		System.DateTime currTime = System.DateTime.Now;
		System.DateTime timerTime = System.DateTime.MinValue;
		
		// If parsing fails, TryParse leaves timerTime at DateTime.MinValue, so the difference
		// becomes very large rather than an error.
		System.DateTime.TryParse(timerString,out timerTime);
		
		System.TimeSpan timeDiff = currTime.Subtract(timerTime);
		
		return timeDiff;
	}
	
	public static System.TimeSpan GetTimeDiffForStoredTimerKey(string Key){
		if(PlayerPrefs.HasKey(Key)){
			System.DateTime currTime = System.DateTime.Now;
			string timerString = PlayerPrefs.GetString(Key);
			System.DateTime timerTime = System.DateTime.MinValue;
			System.DateTime.TryParse(timerString,out timerTime);
			System.TimeSpan timeDiff = currTime.Subtract(timerTime);
			
			return timeDiff;
		}
		// A missing key returns the largest possible span, so any elapsed-time threshold counts as
		// passed.
		return new System.TimeSpan(System.Int64.MaxValue);
	}

	//Formatting 
	public static string GetFormattedCurrency(long number){
		string price = string.Empty;
		
		//Get the current culture info from device
		System.Globalization.CultureInfo info = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
		//Remove default currency symbol
		info.NumberFormat.CurrencySymbol = string.Empty;//default culture currency symbol
		
		// The sign is written by hand so that the culture's negative currency pattern, such as
		// parentheses, is not used. Under en-US grouping, -1234 becomes "-1,234".
		if( number < 0 ){
			number = -number;
			price = "-";
		}
		
		//Get formatted price string
		price += string.Format(info,"{0:C0}", number);

		return price;
	}
	
	public static string GetFormattedCurrency(float number){
		string price = string.Empty;
		
		//Get the current culture info from device
		System.Globalization.CultureInfo info = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
		//Remove default currency symbol
		info.NumberFormat.CurrencySymbol = string.Empty;//default culture currency symbol
		
		if( number < 0 ){
			number = -number;
			price = "-";
		}
		
		//Get formatted price string
		price += string.Format(info,"{0:#.00}", number);
		
		return price;
	}

	/// <summary>
	/// Above the limit the compact form is used. With the default limit, 150000 gives "150K", while
	/// 99999 stays grouped as "99,999" under en-US.
	/// </summary>
	public static string GetCustomLongOrFormattedCurrency(long number,int limit = 99999){
		string str = string.Empty;

		if( number > limit ){
			str = CustomLong.GetLongValueString(number);
		}else{
			str = GetFormattedCurrency(number);
		}

		return str;
	}
	
	/// <summary>
	/// Shows the largest nonzero unit and the two units below it, falling to fewer fields for short
	/// spans. For example, 1 day 2 h 3 min gives "1d:2h:3m", and 45 s gives "45s".
	/// </summary>
	public static string GetTimeDurationAsString(System.TimeSpan timeSpan){
		string timeAsString = string.Empty;
		if( timeSpan.Days > 0 ){
			timeAsString = string.Format("{0}d:{1}h:{2}m",timeSpan.Days,timeSpan.Hours,timeSpan.Minutes);
		}else{
			if( timeSpan.Hours > 0 ){
				timeAsString = string.Format("{0}h:{1}m:{2}s",timeSpan.Hours,timeSpan.Minutes,timeSpan.Seconds);
			}else{
				if( timeSpan.Minutes > 0 ){
					timeAsString = string.Format("{0}m:{1}s",timeSpan.Minutes,timeSpan.Seconds);
				}else{
					timeAsString = string.Format("{0}s",timeSpan.Seconds);
				}
			}
		}
		
		return timeAsString;
	}

	/// <summary>
	/// Like GetTimeDurationAsString but drops the smallest field for day and hour spans; the minute
	/// case still shows seconds.
	/// </summary>
	public static string GetTimeDurationShortAsString(System.TimeSpan timeSpan){
		string timeAsString = string.Empty;
		if( timeSpan.Days > 0 ){
			timeAsString = string.Format("{0}d:{1}h",timeSpan.Days,timeSpan.Hours);
		}else{
			if( timeSpan.Hours > 0 ){
				timeAsString = string.Format("{0}h:{1}m",timeSpan.Hours,timeSpan.Minutes);
			}else{
				if( timeSpan.Minutes > 0 ){
					timeAsString = string.Format("{0}m:{1}s",timeSpan.Minutes,timeSpan.Seconds);
				}else{
					timeAsString = string.Format("{0}s",timeSpan.Seconds);
				}
			}
		}
		
		return timeAsString;
	}
	
	public static bool GetTimeFromFormattedString(string timeString, out System.DateTime dateTime){
		bool stat = false;
		// A null provider means the current culture is used to parse.
		if( System.DateTime.TryParseExact(timeString, DATE_FORMATS, null,System.Globalization.DateTimeStyles.None, out dateTime) ){
			stat = true;
		}
		return stat;
	}

	/// <summary>
	/// Blocking call: the synchronous GetResponse can hold the caller for up to the timeout in
	/// milliseconds. Only status codes 200 through 298 are read, and only the first 80 characters
	/// of the body. The result is true only when that prefix contains the marker text; any
	/// exception gives false.
	/// </summary>
	public static bool IsConnectedToInternet(string resource = "http://google.com", int timeout = 5000){
		string HtmlText = string.Empty;
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(resource);
		request.Timeout = timeout;
		request.ReadWriteTimeout = timeout;
		
		try
		{
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				if( ((int)response.StatusCode < 299) && ((int)response.StatusCode >= 200)) {
					using (StreamReader sr = new StreamReader(response.GetResponseStream())){
						char[] cs = new char[80];
						sr.Read(cs, 0, cs.Length);
						foreach(char ch in cs)
						{
							HtmlText +=ch;
						}
					}
				}        
			}
		}
		catch
		{
			HtmlText = string.Empty;
		}
		
		if(HtmlText.Contains("schema.org/WebPage"))
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Uses the world point of the screen's bottom-left pixel and flips the sign of x or y for the
	/// other corners. This gives the right corners only when the main camera's view is centred on
	/// the world origin. The object's z is kept.
	/// </summary>
	public static void SetObjectToScreenPosition(UnityEngine.GameObject gameObj, ScreenPosition desiredPosition){
		if(  desiredPosition == ScreenPosition.TopLeft ){
			gameObj.transform.position = new Vector3(
				Camera.main.ScreenToWorldPoint(Vector3.zero).x,
				-Camera.main.ScreenToWorldPoint(Vector3.zero).y,
				gameObj.transform.position.z);
		}else if(  desiredPosition == ScreenPosition.TopRight ){
			gameObj.transform.position = new Vector3(
	        	-Camera.main.ScreenToWorldPoint(Vector3.zero).x,
	        	-Camera.main.ScreenToWorldPoint(Vector3.zero).y,
	            gameObj.transform.position.z);
		}else if(  desiredPosition == ScreenPosition.BottomLeft ){
	        gameObj.transform.position = new Vector3(
	        	Camera.main.ScreenToWorldPoint(Vector3.zero).x,
				Camera.main.ScreenToWorldPoint(Vector3.zero).y,
	            gameObj.transform.position.z);
	    }else if(  desiredPosition == ScreenPosition.BottomRight ){
	        gameObj.transform.position = new Vector3(
	        	-Camera.main.ScreenToWorldPoint(Vector3.zero).x,
				Camera.main.ScreenToWorldPoint(Vector3.zero).y,
	            gameObj.transform.position.z);
	    }
	}

	public static string GetScreenshotPersistentDataPath(){
		return Path.Combine (Application.persistentDataPath, SCREENSHOT_FILENAME + ".png");
	}
	//Screenshot and social link methods
	public static void TakeScreenShot(string filename = SCREENSHOT_FILENAME){
		// The default file name matches the file that GetScreenshotPersistentDataPath builds.
		Application.CaptureScreenshot (filename + ".png");
	}
	
	/// <summary>
	/// Returns true when the reward was granted. The flag is set and the candy credited, shown,
	/// counted and reported for XP before the page is opened. With no connection, only a toast is
	/// shown.
	/// </summary>
	public static bool OpenFBLink(){
		bool stat = false;
		if( IsConnectedToInternet() ){
			
			//Get the number of candy rewarded
			int rewardForFB = ConfigManager.Instance.GetFBLikeRewardAmount();
			
			//Set the FB like to true
			GameController.Instance.SetFBLiked();
			
			//Provide candy
			GameSaveManager.Instance.TotalCandy += rewardForFB;
			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyTextWithAnimation",rewardForFB);
			GameStatsManager.Instance.UpdateCandyEarned(rewardForFB);
			
			LevelManager.Instance.reportGameXPEvent(XPEventType.FBLike);
			
			//Launch the app in Facebook
			Application.OpenURL("fb://page/000000000000000");

			stat = true;
		}else{
			//Notice to user that there is no internet connection
			Toast.GetInstance.ShowToast("No Internet! Try again later",0.75f,2f,2f);
		}

		return stat;
	}
	
	/// <summary>
	/// Same sequence as OpenFBLink, but with the Twitter follow reward, flag and XP event.
	/// </summary>
	public static bool OpenTwitterLink(){
		bool stat = false;
		if( IsConnectedToInternet() ){
			
			//Get the number of candy rewarded
			int rewardForTW = ConfigManager.Instance.GetTWFollowRewardAmount();
			
			//Set the Twitter Follow to true
			GameController.Instance.SetTwitterFollowed();
			
			//Provide candy
			GameSaveManager.Instance.TotalCandy += rewardForTW;
			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyTextWithAnimation",rewardForTW);
			GameStatsManager.Instance.UpdateCandyEarned(rewardForTW);
			
			LevelManager.Instance.reportGameXPEvent(XPEventType.TwitterFollow);
			
			//Launch the app in Twitter
			Application.OpenURL("https://twitter.com/example_account");
			
			stat = true;
		}else{
			//Notice to user that there is no internet connection
			Toast.GetInstance.ShowToast("No Internet! Try again later",0.75f,2f,2f);
		}

		return stat;
	}
	
	/// <summary>
	/// Same sequence as OpenFBLink, except that the store link is opened by a message to the game's
	/// reference object.
	/// </summary>
	public static bool HandleRateGame(){
		bool stat = false;
		if( IsConnectedToInternet() ){
			
			//Get the number of candy rewarded
			int rewardForRateUs = ConfigManager.Instance.GetRateUsRewardAmount();
			
			//Set the game rated to true
			GameController.Instance.SetGameRated();
			
			//Provide candy
			GameSaveManager.Instance.TotalCandy += rewardForRateUs;
			GameController.Instance.GameRefObject.SendMessage("UpdateTotalCandyTextWithAnimation",rewardForRateUs);
			GameStatsManager.Instance.UpdateCandyEarned(rewardForRateUs);
			
			LevelManager.Instance.reportGameXPEvent(XPEventType.RateUs);
			
			//Open the app link
			GameController.Instance.GameRefObject.SendMessage("OpenAppLink");

			stat = true;
		}else{
			//Notice to user that there is no internet connection
			Toast.GetInstance.ShowToast("No Internet! Try again later",0.75f,2f,2f);
		}

		return stat;
	}
	
	/// <summary>
	/// True only when the offer-wall manager singleton exists; the request is then sent with
	/// "Candy" as its argument.
	/// </summary>
	public static bool ShowFyberOfferWall(){
		bool stat = false;
		if( null != FyberManager.Instance ){
			//Send message to show the offer wall of Fyber
			stat = true;
			FyberManager.Instance.LaunchOfferWall("Candy");
		}

		return stat;
	}
} 

[System.Serializable]
public class CustomLong{
	/// <summary>
	/// Each value is the power of 1000 applied to m_value: 0 means no scale, up to 3 for billions.
	/// </summary>
	public enum ValueType{
		None = 0,
		Thousands = 1,
		Million,
		Billion
	}

	public int m_value;
	public CustomLong.ValueType m_type; 

	public CustomLong(){

	}

	/// <summary>
	/// An m_type with no case, such as None, keeps the multiplier at 1. The product uses long
	/// arithmetic, so 5 with Billion gives 5000000000.
	/// </summary>
	public long GetLongValue(){
		long multiplier = 1;
		switch( m_type ){
		case ValueType.Thousands:
			multiplier = 1000;
			break;
		case ValueType.Million:
			multiplier = 1000000;
			break;
		case ValueType.Billion:
			multiplier = 1000000000;
			break;
		}

		return multiplier*m_value;
	}

	/// <summary>
	/// Factors out only whole thousands, so the stored pair stays exact. "150000" gives 150 with
	/// Thousands, while "123456" stays 123456 with None.
	/// </summary>
	public void SetValuesFromLong(string lvalue){
		float floatValue = float.Parse(lvalue);
		float tempValue = floatValue;
		int refMultiplier = 0;
		while( tempValue > 999 && (tempValue%1000 == 0) ){
			tempValue = tempValue/1000;
			++refMultiplier;
		}
		m_value = (int)(floatValue/Mathf.Pow(1000,refMultiplier));
		m_type = (CustomLong.ValueType)refMultiplier;
	}

	/// <summary>
	/// Divides by 1000 until the value is at most 999 and prints one decimal, dropping it when it
	/// is zero. 150000 gives "150K"; 123456 gives 123.456, printed as "123.5K". With a scale of 0
	/// no suffix is added.
	/// </summary>
	public string GetLongValueString(){
		long val = GetLongValue();
		long tempValue = val;
		int refMultiplier = 0;
		while( tempValue > 999 ){
			tempValue = tempValue/1000;
			++refMultiplier;
		}
		float fVal = val/Mathf.Pow(1000,refMultiplier);
		string valRefFormatted = string.Format("{0:0.0}",fVal);
		int a = (int)(fVal*10);
		if( (a%10 == 0) ){
			valRefFormatted = string.Format("{0:0}",fVal);
		}
		switch( (CustomLong.ValueType)refMultiplier ){
		case ValueType.Thousands:
			valRefFormatted += "K";
			break;
		case ValueType.Million:
			valRefFormatted += "M";
			break;
		case ValueType.Billion:
			valRefFormatted += "B";
			break;
		}
		
		return valRefFormatted;
	}

	/// <summary>
	/// Round-trips the value through SetValuesFromLong so that the instance method can format it.
	/// </summary>
	public static string GetLongValueString(long value){
		string str = string.Empty;
		CustomLong refLong = new CustomLong();
		refLong.SetValuesFromLong(value.ToString());
		str = refLong.GetLongValueString();

		return str;
	}

}
