namespace torneTec.RealTimeTesting.SessionManagerPlugin
{
    /// <summary>
    /// Selects which text form of support information is requested.
    /// </summary>
    public enum SupportInfoType
    {
        sitDisplayRepresentation,    // retrieve string Display representation
        sitXMLRepresentation,        // retrieve string representation for XML streaming
    }
}
