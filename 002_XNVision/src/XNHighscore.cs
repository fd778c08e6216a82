using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace XNVision
{
    /// <summary>
    /// Raised with the manager that changed and the highest score it holds.
    /// </summary>
    public delegate void HighscoresChanged(XNHighscoreManager sender, XNHighscore highestScore);
}
