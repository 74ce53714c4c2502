using System;

public static class TextUtils
{
    /// <summary>
    /// Time as "mm:ss.ff", rounded to hundredths: 43.234 gives "00:43.23", 3599.99 gives "59:59.99".
    /// </summary>
    public static string TimeFormater(float seconds)
    {
        int hundredths = (int)Math.Round(seconds * 100.0);
        return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }
}
