/// <summary>
/// Declares a text error code enum and a static, globally shared generation counter.
/// </summary>
public enum TextErrorCode {NumberPartsNotCorrect, NotEveryTextPartHasAnIdentifier }

namespace Dialogues
{
    public static class Generation
    {
        public static int GenerationNumber = 0;
    }
}
