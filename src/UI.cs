// AdCarScript and AdDialogMenu have `using UI;`; nothing in the namespace is read.
namespace UI
{
}
