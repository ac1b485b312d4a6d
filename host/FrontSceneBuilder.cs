namespace Host
{
    // "Front": the loader (kept across loads by its Init) and FrontScene, which opens "New_UI".
    public static class FrontSceneBuilder
    {
        public static void Build()
        {
            Kit.Add<UILoader>("UILoader", null);
            Kit.Add<FrontScene>("FrontScene", null);
        }
    }
}
