// The other half of the partial MovieClip (MovieClip.cs): playing a sequence by name.
public partial class MovieClip {
    /// <summary>
    /// Goes to the first frame of the sequence and plays on from there.
    /// </summary>
    public void gotoAndPlay(string sequence) {
        clip.setSequence(sequence, true);
        clip.play();
    }
}
