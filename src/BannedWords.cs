/*
 * Fills two static word lists on Start: lowercase fragments to screen out, including digit and
 * symbol spellings and domain endings, and friendly replacement names. Both lists stay null until
 * an instance starts, and each instance that starts rebuilds them.
 */
using UnityEngine;

public class BannedWords : MonoBehaviour
{
    public static string[] BannedList;
    public static string[] NiceNames;

    private void Start()
    {
        // Every entry is lowercase, and several are only two or three characters long.
        BannedList = new string[] { "cock", "fuck", "twat", "dick", "shit", "arse", "fag", "cunt", "prat", "prick", "nigger", "nigga", "bastard", "pussy", "penis", "vagina", "piss", "slut", "slag", "lesbian", "dyke", "dike", "gay", "homo", "slant", "whore", "anus", "bitch", "tits", "bollocks", "chink", "dildo", "retard", "bellend", "jizz", "kunt", "lesbo", "minge", "negro", "paki", "queef", "queer", "smeg", "testicle", "wank", "8=", "b=", "crap", "sex", "shag", "schlong", "nonce", "paedo", "saville", "p3nis", "ponce", "spunk", "anal", "fanny", "s3x", "willy", ".co", "d1ck", "semen", "secks", "d!ck", "pen15", "pen1s", "pu5", "pu$", ".nl", "porn", "nipple", "titty", "muff", "wiener", "titties", "tw@", "clit", "ballsack", "boob", "erection", "breast", "t!t", "t1t", "flange", "asshole", "sh1t", "sh!t", "admin", "p0rn", "vag", "scrotum" };
        // The 23 replacement names have no index pairing with the banned list, which is far
        // longer.
        NiceNames = new string[] { "RainbowPrincess", "Pixie Dust", "Buttercup", "Tulip", "Sparkle Sparkle", "Fairy Princess", "Potty Mouth", "Unicorn", "It's So Fluffy!", "OMG Shoes", "Tinkle Fairy", "Bluebell", "Daisy", "I <3 FOG", "Rose Petal", "Little Duck", "Candyfloss", "Pumpkin", "Cupcake", "Sunshine", "I'm so Lovely", "Cuddles", "Mother Superior" };
    }
}
