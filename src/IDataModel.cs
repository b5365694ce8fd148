namespace Quarelio.Unity
{
    /// <summary>
    /// Marks a model class that the library fills from data (JSON, rows, controllers).
    /// </summary>
    public interface IDataModel
    {
    }
}
