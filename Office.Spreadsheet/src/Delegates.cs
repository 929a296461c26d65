namespace Office.Spreadsheet
{
    /// <summary>
    /// An action with two arguments of separate types. With no access modifier it is internal to
    /// this assembly.
    /// </summary>
    delegate void BinaryAction<T, U>(T obj, U obj2);
}
