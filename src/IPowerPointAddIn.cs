/*
 * Declares the PowerPoint contract for the starting page, transitions and rich media; the media
 * methods take a temp folder path.
 */
namespace AddinRibbon
{

    public enum TransitionEffect
    {
        Dissolve = 0,
        Fade = 1,
        Cover = 2,
        Uncover = 3
    }

    public interface IPowerPointAddIn 
    {        
        string GetStartingPage();
        string GetTransitions();
        string GetRichMedia(string TempPath);
        void ExtractPptMedia(string TempPath);
        string LoopThroughRichMedia(string TempPath);
    }
}
