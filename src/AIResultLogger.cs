using System.Collections.Generic;

// Keeps the grids a Simulator prints.
public class AIResultLogger
{
    public List<string> results = new List<string>();

    public void AddResult(string message)
    {
        results.Add(message);
    }
}
