// Imported by the library's files; nothing is used from them yet.
namespace Quest.Compare.Schema.Common.Common
{
}

namespace Quest.Compare.Schema.Common.Infrastructure
{
}
