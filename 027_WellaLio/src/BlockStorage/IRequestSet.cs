using Commands;

namespace BlockStorage;

internal interface IRequestSet
{
    IRequestSet A(Request note);

    IRequestSet A(string uuid);
}
