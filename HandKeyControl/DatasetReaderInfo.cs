using System.Data;

namespace HandKeyControl
{
    /// <summary>Reader information as a DataSet; ReadersForm.LoadDataset takes it and nothing reads it.</summary>
    public class DatasetReaderInfo : DataSet
    {
    }
}
