/*
 * Holds the game's fixed tip text and turns a time in milliseconds into text for display. Tips
 * keeps general tips and one tip per level. The start screen reads the level tips by level number
 * minus one. Converter.ClockStringFromMS rounds a time to hundredths of a second and writes it as
 * hours, minutes and seconds, leaving out a zero hour or minute part. It maps Int32.MaxValue to
 * "Not Completed!".
 */
using System;

namespace BallSpill
{
    public static class Tips
    {
        /// <summary>
        /// Five general tips. Each "\n" makes a line break when the text is drawn with a
        /// SpriteFont.
        /// </summary>
        public static string[] GameTips = { "Don't try to collect every pie in a level in a single run-through. \n" +
                "Most of the time that isn't even possible!",

                "There is often more than one way to get to the finish line \nand the paths are usually not equal in difficulty or time.",

                "If you're struggling to find those last pies in a level, \ntry to look for hidden paths and areas.",

                "TVs and controllers are expensive. \nTry to keep that in mind if you die on that same spike \n ten times in a row.",

                "Don't stop pushing those times just because you get the gold medal..."
                        };

        /// <summary>
        /// 33 tips, one per level in level order. Entry 0 is level 1, since the start screen reads
        /// LevelTips[LevelNum - 1].
        /// </summary>
        public static string[] LevelTips = { "Spikes are deadly, and Trianglia is full of them!",
			    
                "Try to avoid those pesky trianglites if you can, they bite!",
                    
                "Not every surface is stable, don’t stay too long in one spot!",
                    
                "What, you need help already?",
                    
                "Use the shield to get through areas with many enemies. \nIt doesn't last forever though!",

                "I told you spikes we're deadly, didn't I? \nOh well, this time you get more than one shot.",
                    
                "Was that a hidden path I just saw?",
                    
                "Something in your way? \nEquip your trusty shield and punch through it!",
                    
                "There's more than one way to get ahead.",
                    
                "You don't need help for this little thing, do you?",

                "Life is cold in Quadria, its residents can be quite jumpy. \nOh and watch out for ice on the ground.",
                    
                "Don’t worry about the squaries, \nthey’re more scared of you than you are of them. \nThey do tend to get in your way though..",
                    
                "Shield was getting kinda boring so we added spikes! \nYou can use them to hang from specific places on \nceilings and walls. Oh and they damage enemies.",
                    
                "Shields can break through ice too!",
                    
                "You can use spiked shields to gain traction on slippery surfaces.",

                "If you're caught underneath falling ice just keep moving!",
                    
                "Use the moving platforms to get around!",
                    
                "Take your time, the platforms will keep moving.",
                    
                "Sweeping platforms can push you into dangerous places.",
                    
                "Use the bouncy ground to get to higher places!",

                "Turning up the heat! \nWelcome to Pentia, where every day is a blast.",
                    
                "Try to keep your distance when you see a Pentablast. \nThey can be quite explosive.",
                    
                "Elevator platforms don't start moving until you touch them.",
                    
                "Use the blast attack to fight off annoying enemies. \nIt's especially useful against Pentablasts.",
                    
                "If you're struggling to stay alive when met with many \nenemies, try to find a shield as defense.",

                "Shields are repaired if you find a new shield pickup. \nNormal shield pickups can fix spiked shields.",
                    
                "Shoot first, ask questions later.",
                    
                "Remember to equip your shield if you don't want to bounce.",
                    
                "Not all roads lead back home!",
                    
                "We're sorry....not really.",

                "Structurally unsound...",
                    
                "Can't stop sliding!",
                    
                "Hey this isn't where I started?"
            };
    }


    public static class Converter
    {
        public static string ClockStringFromMS(double time)
        {
            // Int32.MaxValue is compared exactly, before any rounding, as the value for a level
            // that has not been finished.
            if (time == Int32.MaxValue)
            {
                return "Not Completed!";
            }

            string tidsStreng = "";
            // Rounded to hundredths first, so 995 ms or more carries into the next second.
            time = Math.Round(time / 10d) * 10d;

            // A trace: 3723456 ms rounds to 3723460, which is 1 hour, 2 minutes, 3 seconds and 460
            // ms, giving "1h 2m 3.46s". Math.Round rounds halves to even, so 1005 ms becomes 1000
            // and 1015 becomes 1020.
            if (TimeSpan.FromMilliseconds(time).Hours > 0)
            {
                tidsStreng += TimeSpan.FromMilliseconds(time).Hours + "h ";
            }

            // Each part is tested alone, so 1 hour and 5 seconds prints "1h 5.00s", with no
            // minutes.
            if (TimeSpan.FromMilliseconds(time).Minutes > 0)
            {
                tidsStreng += TimeSpan.FromMilliseconds(time).Minutes + "m ";
            }

            // The milliseconds are shown as hundredths. A single-digit value is padded with a
            // leading 0, so 50 ms gives ".05".
            string hundredths = Math.Round(TimeSpan.FromMilliseconds(time).Milliseconds / 10d).ToString();

            // Seconds are never padded, so 2 minutes 5 seconds prints "2m 5.00s". Zero hundredths
            // print as ".00".
            tidsStreng += TimeSpan.FromMilliseconds(time).Seconds + (hundredths.Length < 2 ? ".0" : ".") + hundredths + "s";
            
            return tidsStreng;
        }
    }
}
