/*
 * Holds fixed feedback sentences in two static lists that a static constructor fills once, before
 * either list is first read. resultText is laid out as six consecutive blocks of four sentences,
 * each block about one area (confidence, pressure, coordination, team awareness, consistency,
 * mental endurance) and worded from strongest to weakest. couldHelpText has four sentences worded
 * from least to most expected improvement, the same count as the levels in a block. Both lists are
 * public and mutable, so inserting or reordering a sentence shifts the index of every later one.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
		public static class FeedbackAreaResultText
		{
				/// <summary>
				/// 6 areas × 4 levels = 24 entries; the sentence for area a (0–5) at level l (0–3)
				/// sits at index a*4 + l, e.g. coordination (a=2) at level 1 is index 9, the "good
				/// coordination" sentence.
				/// </summary>
				public static List<string> resultText;
				/// <summary>
				/// Four entries ordered from least to most room for improvement: index 0 is the
				/// "small benefits" sentence and index 3 the "very significant" one.
				/// </summary>
				public static List<string> couldHelpText;

				/// <summary>
				/// A static constructor runs once, before the first access to either field, so both
				/// lists are already filled whenever any code reads them.
				/// </summary>
				static FeedbackAreaResultText ()
				{
						resultText = new List<string> ();

						// Indices 0–3: confidence, from confident in almost any situation down to
						// lacking confidence.
						resultText.Add ("You are likely to be confident in almost any situation and determined to win.");
						resultText.Add ("You are probably quite confident in many situations and with encouragement will be keen to win! In your opwn mind you will often feel less certain than you deserve.");
						resultText.Add ("You may well lack confidence in many situations, especially unfamiliar ones. As you get older you may get a bit better at hiding this.");
						resultText.Add ("You may well lack confidence in many situations, especially unfamiliar ones. As you get older you may get a bit better at hiding this.");

						// Indices 4–7: coping with pressure and recovering after mistakes.
						resultText.Add ("You are far less likely than most to be affected by pressure during a game or match and it is rare that you lose your cool even after making a mistake. Others around you are likely to look to you for reassurance in pressure situations.  ");
						resultText.Add ("You probably cope with pressure quite well although you have been known to lose it occasionally after making a mistake.  It takes quite a lot to get you rattled but you quickly recover.");
						resultText.Add ("You can get quite stressed under pressure and get emotionally carried away occasionally - especially if or someone else has made a costly mistake.  ");
						resultText.Add ("You probably have a tendency to experience emotional overload by things that have upset you. It might show as frustration, anger of just emotion!");

						// Indices 8–11: coordination, ending with suggestions of individual
						// sports.
						resultText.Add ("You are likely to be really well coordinated and consistent, good at a wide range of sports and rarely, if ever clumsy.  Learning new sporting skills comes quite easy to you.");
						resultText.Add ("You probably have good coordination and are good at many sports.  It is likely that you'd like just a bit more consistency in some aspects of your game.");
						resultText.Add ("You are more likely to prefer individual sports - though some positions in team sports may suit you. Consistency will be an issue more than likely - especially where accuracy rather than just physical strength is important. ");
						resultText.Add ("Most team sports won't be that easy for you.  Likely sports that could suit you might include skiing, roller-blading and windsurfing though it is also possible that you may be a bit injury prone at some of these.");

						// Indices 12–15: awareness of what is happening around you in team sports.
						resultText.Add ("You've got the brain wiring to make you good at nearly all team sports, you'll be very aware of everything that is happening around you and can process that mental picture quickly - a good team strategist.");
						resultText.Add ("You're pretty good at most team sports as you'll be aware of things that are happening around you most of the time.");
						resultText.Add ("If you like any team sports it will be in positions where you have one job to do (a striker or goalie in football for instance). You are likely to find individual sports easier to excel in.");
						resultText.Add ("If you do play sport then individual sports could well be more fun. In team sports you will probably sense that there is too much going on.");

						// Indices 16–19: consistency of play.
						resultText.Add ("There is a good chance that you have a high level of consistency in your sport. You won't make many errors.");
						resultText.Add ("There is a good chance that you have a reasonable level of consistency in your sport. You'd like too be better but there are a lot worse players out there.");
						resultText.Add ("You'd like to improve your consistency in your sport - because it let's you down sometimes.");
						resultText.Add ("Consistency could be a real weakness for you. You may well find better success with individual sports although consistency there may still prove to hamper you somewhat.");

						// Indices 20–23: mental endurance; index 23 is the last entry in the list.
						resultText.Add ("You maintain concentration long after others have lost it.");
						resultText.Add ("You have good mental endurance - better than many. But there will be times that at the end of a game / round that you will be concious that you are starting to flag mentally. There is a good chance that you have a reasonable level of consistency in your sport. You'd like too be better but there are a lot worse players out there.");
						resultText.Add ("Your mental endurance could be a lot better. Long periods of concentration make you quite tired and your performance will suffer.");
						resultText.Add ("You prefer tasks that are not mentally draining. Concentration for extended periods can make you brain tired and this well show at the end of a long game or match.");


						// Filled after resultText in the same constructor; its order is
						// independent of resultText.
						couldHelpText = new List<string> ();

						couldHelpText.Add ("You may get some small benefits but you probably haven't much room for further improvement in this area.");
						couldHelpText.Add ("Significant and worthwhile improvement is quite possible.");
						couldHelpText.Add ("Quite significant and really beneficial improvements are likely.");
						couldHelpText.Add ("Very significant improvements are likely - it might make really important changes.");

				}
		}
}
