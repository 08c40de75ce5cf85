/*
 * Holds one value per level in a single static array of 34 entries, with level 1 at index 0 and
 * level 34, whose entry is -1, at index 33.
 */
namespace BallSpill
{
    /// <summary>
    /// The lookup for level n reads Times[n - 1], so any index of 34 or more is past the end and
    /// throws.
    /// </summary>
    public static class AuthorTimes
    {
        /* All the times*/
        public static double[] Times =
        {
            8730.0,  //Level 1
            18600.0,
            11720.0,
            23300.0,
            12550.0,
            19700.0,
            34900.0,
            27170.0,
            18480.0,
            26200.0,
            27700.0,
            21700.0,
            34470.0,
            42630.0,
            25420.0,
            35300.0,
            9820.0,
            37900.0,
            44730.0,
            55100.0,
            47600.0,
            46800.0,
            62780.0,
            57320.0,
            54700.0,
            46700.0,
            59600.0,
            75180.0,
            49680.0,
            99270.0,
            4220.0, //Level 31
            36470.0,
            14800.0,
            -1.0 //Level 34
        };
    }
}
