namespace Radical
{
}

namespace Radical.Social
{
}
