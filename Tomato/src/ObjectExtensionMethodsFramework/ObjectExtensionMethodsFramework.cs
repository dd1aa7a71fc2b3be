// The image plug-in's factories import this namespace of Tomato's and use none of its members, so it
// holds nothing.
namespace Tomato.ObjectExtensionMethodsFramework
{
}
