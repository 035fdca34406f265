// Stand-in for the TX Text Control library, which no registry here serves. DocumentSettings.cs
// names its namespace but calls nothing of it, so the namespace is empty.
namespace TXTextControl
{
}
