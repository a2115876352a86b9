namespace Tavern.Core.Resources
{
    /// <summary>
    /// Indices into GlobalParameters.Instance.Parameters, as ButtonLevel3D fills it: [0] level xml
    /// link, [1] level number (49 is the castle), [2] building type.
    /// </summary>
    public static class GlobalParameter
    {
        public const int CurrentLocSceneIndex = 1;
        public const int CurrentLoadingLevelType = 2;
    }
}
