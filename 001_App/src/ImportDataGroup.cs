/// <summary>
/// A list that imported objects can join: the parameter of the import command (the model's folders and the lists a
/// scenario window passes), which ScenarioIoCommands fills with the objects read from a file or copied by Clone.
/// </summary>
internal interface ImportDataGroup
{
    /// <summary>Adds the object when it is of the list's item type; false when the list does not take it.</summary>
    bool AddImported(object item);
}
