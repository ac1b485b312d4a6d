using System.Collections.Generic;

// Keeps the Simulator's AI log.
public class AILogger
{
    private static AILogger m_Instance;

    public static AILogger Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new AILogger();
            }
            return m_Instance;
        }
    }

    public List<string> logs = new List<string>();

    public void AddLog(string message)
    {
        logs.Add(message);
    }

    public void AddLogFormat(string format, params object[] args)
    {
        logs.Add(string.Format(format, args));
    }

    public override string ToString()
    {
        return string.Join("\n", logs);
    }
}
