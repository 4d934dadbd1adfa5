/*
 * Appends one line to a text file under Assets/Resources, opening and closing the file on every
 * call.
 */
using System.IO;

public class HandleLogFile{

    public static void WriteString(string text, string fileName = "log")
    {
        StreamWriter writer = new StreamWriter("Assets/Resources/" + fileName + ".txt", true);
        writer.WriteLine(text);
        writer.Close();
    }
}
