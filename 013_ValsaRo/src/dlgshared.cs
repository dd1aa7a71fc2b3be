using SylaTec;

namespace ValsaRo
{
}
