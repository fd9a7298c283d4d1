/*
 * Holds twelve zodiac sign records with names in several languages, and picks the current user's
 * sign from a birthday given as day and month strings. PopulateStarSigns fills the twelve static
 * fields. SetUserStarSign then stores one of those records in currentStartSign by comparing the
 * day with one cutoff for the month. Calling SetUserStarSign before PopulateStarSigns leaves
 * currentStartSign null, since every field it can assign is still unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StarSigns
{
	/// <summary>
	/// Data record for one sign: its glyph and its names in Latin, English, Greek, Sanskrit and
	/// Sumero-Babylonian.
	/// </summary>
	public class StarSign
	{
		public char symbol;
		public string latin;
		public string english;
		public string greek;
		public string sanskrit;
		public string sumeroBabylonian;

		/*
		♈	The Ram
		♉	The Bull
		♊	The Twins
		♋	The Crab
		♌	The Lion
		♍	The Maiden
		♎	The Scales
		♏	The Scorpion
		♐	The (Centaur) Archer
		♑	Goat-horned (The Sea-Goat)
		♒	The Water-Bearer
		♓	The Fish
		*/
	}

	/// <summary>
	/// Set only by PopulateStarSigns; a second call replaces each record with a new instance, so a
	/// sign stored earlier in currentStartSign then refers to the old object.
	/// </summary>
	static StarSign aries;
	static StarSign taurus;
	static StarSign gemini;
	static StarSign cancer;
	static StarSign leo;
	static StarSign virgo;
	static StarSign libra;
	static StarSign scorpio;
	static StarSign sagittarius;
	static StarSign capricorn;
	static StarSign aquarius;
	static StarSign pisces;



	/// <summary>
	/// Result of SetUserStarSign; it stays null until that method runs.
	/// </summary>
	public static StarSign currentStartSign = null; 

	/// <summary>
	/// Builds each sign anew from constant text; it takes no input and gives the same contents on
	/// every call.
	/// </summary>
	public static void PopulateStarSigns()
	{
		aries = new StarSign();
		aries.english = "The Ram";
		aries.greek = "Κριός (Krios)";
		aries.latin = "Aries";
		aries.sanskrit = "Meṣha (मेष)";
		aries.sumeroBabylonian = "MUL LU.ḪUŊ.GA (The Agrarian Worker), Dumuzi";
		aries.symbol = '♈';


		taurus = new StarSign();
		taurus.english = "The Bull";
		taurus.greek = "Ταῦρος (Tavros)";
		taurus.latin = "Taurus";
		taurus.sanskrit = "Vṛiṣhabha (वृषभ)";
		taurus.sumeroBabylonian = "MUL GU4.AN.NA (The Steer of Heaven)";
		taurus.symbol = '♉';

		gemini = new StarSign();
		gemini.english = "The Twins";
		gemini.greek = "Δίδυμοι (Didymoi)";
		gemini.latin = "Gemini";
		gemini.sanskrit = "Mithuna (मिथुन)";
		gemini.sumeroBabylonian = "MUL MAŠ.TAB.BA.GAL.GAL (The Great Twins) (Castor and Pollux)";
		gemini.symbol = '♊';

		cancer = new StarSign();
		cancer.english = "The Crab";
		cancer.greek = "Καρκίνος (Karkinos)";
		cancer.latin = "Cancer";
		cancer.sanskrit = "Karkaṭ (कर्कट)";
		cancer.sumeroBabylonian = "MUL AL.LUL (The Crayfish)";
		cancer.symbol = '♋';

		leo = new StarSign();
		leo.english = "The Lion";
		leo.greek = "Λέων (Leōn)";
		leo.latin = "Leo";
		leo.sanskrit = "Siṃha (सिंह)";
		leo.sumeroBabylonian = "MUL UR.GU.LA (The Lion)";
		leo.symbol = '♌';

		virgo = new StarSign();
		virgo.english = "The Maiden";
		virgo.greek = "Παρθένος (Parthenos)";
		virgo.latin = "Virgo";
		virgo.sanskrit = "Kanyā (कन्या)";
		virgo.sumeroBabylonian = "MUL AB.SIN (The Furrow); (The Furrow, the goddess Shala's ear of corn)";
		virgo.symbol = '♍';

		libra = new StarSign();
		libra.english = "The Scales";
		libra.greek = "Ζυγός (Zygos)";
		libra.latin = "Libra";
		libra.sanskrit = "Tulā (तुला)\t";
		libra.sumeroBabylonian = "MUL ZIB.BA.AN.NA (The Scales)";
		libra.symbol = '♎';

		scorpio = new StarSign();
		scorpio.english = "The Scorpion";
		scorpio.greek = "Σκoρπιός (Skorpios)";
		scorpio.latin = "Scorpio";
		scorpio.sanskrit = "Vśhchika (वृश्चिक)";
		scorpio.sumeroBabylonian = "MUL GIR.TAB (The Scorpion)";
		scorpio.symbol = '♏';

		sagittarius = new StarSign();
		sagittarius.english = "The (Centaur) Archer";
		sagittarius.greek = "Τοξότης (Toxotēs)";
		sagittarius.latin = "Sagittarius";
		sagittarius.sanskrit = "Dhanuṣha (धनुष)";
		sagittarius.sumeroBabylonian = "MUL PA.BIL.SAG, Nedu (Soldier)";
		sagittarius.symbol = '♐';

		capricorn = new StarSign();
		capricorn.english = "Goat-horned (The Sea-Goat)";
		capricorn.greek = "Αἰγόκερως (Aigokerōs)";
		capricorn.latin = "Capricorn";
		capricorn.sanskrit = "Makara (मकर)";
		capricorn.sumeroBabylonian = "MUL SUḪUR.MAŠŠ (The Goat-Fish) of Enki";
		capricorn.symbol = '♑';

		aquarius = new StarSign();
		aquarius.english = "The Water-Bearer";
		aquarius.greek = "Ὑδροχόος (Hydrokhoos)";
		aquarius.latin = "Aquarius";
		aquarius.sanskrit = "Kumbha (कुम्भ)";
		aquarius.sumeroBabylonian = "MUL GU.LA (The Great One), later qâ (Pitcher)";
		aquarius.symbol = '♒';

		pisces = new StarSign();
		pisces.english = "The Fish";
		pisces.greek = "Ἰχθύες (Ikhthyes)";
		pisces.latin = "Pisces";
		pisces.sanskrit = "Mīna (मीन)";
		pisces.sumeroBabylonian = "MUL SIM.MAḪ (The Tail of the Swallow), later DU.NU.NU (Fish-cord)";
		pisces.symbol = '♓';

	}

	public static void SetUserStarSign(string birthdayDay, string birthdayMonth)
	{
		int i = 0;
		// A day that is not an integer, or that lies outside 1 to 31, is replaced by "1", so the
		// Int32.Parse calls below cannot fail; for example "abc" with JAN becomes day 1 and gives
		// capricorn. The range is not checked against the month, so day 31 with FEB is accepted
		// and gives pisces.
		if(!Int32.TryParse(birthdayDay, out i) || Int32.Parse(birthdayDay) <= 0 || Int32.Parse(birthdayDay) > 31) 
		{
			birthdayDay = "1";
		}

		// Aries is the fallback when the month matches none of the cases, which are exact
		// upper-case three-letter abbreviations, so "jan" or "January" leaves aries.
		currentStartSign = aries;
		switch(birthdayMonth)
		{
			// Each month splits at one cutoff day: days before it get the earlier sign and the
			// rest get the later one; for example day 19 in JAN gives capricorn and day 20 gives
			// aquarius.
			case "JAN":
			if(Int32.Parse(birthdayDay) < 20)
			{
				currentStartSign = capricorn;
			}
			else
			{
				currentStartSign = aquarius;
			}
		break;
		case "FEB":
			if(Int32.Parse(birthdayDay) < 19)
			{
				currentStartSign = aquarius;
			}
			else
			{
				currentStartSign = pisces;
			}
		break;
		case "MAR":
			if(Int32.Parse(birthdayDay) < 21)
			{
				currentStartSign = pisces;
			}
			else
			{
				currentStartSign = aries;
			}
		break;
		case "APR":
			if(Int32.Parse(birthdayDay) < 20)
			{
				currentStartSign = aries;
			}
			else
			{
				currentStartSign = taurus;
			}
		break;
		case "MAY":
			if(Int32.Parse(birthdayDay) < 21)
			{
				currentStartSign = taurus;
			}
			else
			{
				currentStartSign = gemini;
			}
		break;
		case "JUN":
			if(Int32.Parse(birthdayDay) < 21)
			{
				currentStartSign = gemini;
			}
			else
			{
				currentStartSign = cancer;
			}
		break;
		case "JUL":
			if(Int32.Parse(birthdayDay) < 23)
			{
				currentStartSign = cancer;
			}
			else
			{
				currentStartSign = leo;
			}
		break;
		case "AUG":
			if(Int32.Parse(birthdayDay) < 23)
			{
				currentStartSign = leo;
			}
			else
			{
				currentStartSign = virgo;
			}
		break;
		case "SEP":
			if(Int32.Parse(birthdayDay) < 23)
			{
				currentStartSign = virgo;
			}
			else
			{
				currentStartSign = libra;
			}
		break;
		case "OCT":
			if(Int32.Parse(birthdayDay) < 23)
			{
				currentStartSign = libra;
			}
			else
			{
				currentStartSign = scorpio;
			}
		break;
		case "NOV":
			if(Int32.Parse(birthdayDay) < 22)
			{
				currentStartSign = scorpio;
			}
			else
			{
				currentStartSign = sagittarius;
			}
		break;
		// December days from 22 onward give capricorn, the same sign that January days before 20
		// get.
		case "DEC":
			if(Int32.Parse(birthdayDay) < 22)
			{
				currentStartSign = sagittarius;
			}
			else
			{
				currentStartSign = capricorn;
			}
		break;
		}
	}

	static Dictionary<string, int> rq;
}
