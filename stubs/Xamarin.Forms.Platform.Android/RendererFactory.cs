// Stand-in for Xamarin.Forms' Android platform: creates the renderer registered with [assembly: ExportRenderer] for an element, as the platform does when a page is shown.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;

namespace Xamarin.Forms.Platform.Android
{
    public static class RendererFactory
    {
        /// <summary>The renderer for the element, made with the Forms activity as its context; null when none is registered.</summary>
        public static IVisualElementRenderer CreateFor(VisualElement element)
        {
            return CreateFor(element, Forms.Context);
        }

        /// <summary>
        /// Finds the ExportRenderer registered for the element's type (or its nearest base type, the
        /// one for the element's visual first), creates it with the context and hands it the element:
        /// it gets OnElementChanged, and then OnElementPropertyChanged for each property change.
        /// </summary>
        public static IVisualElementRenderer CreateFor(VisualElement element, Context context)
        {
            var rendererType = FindRendererType(element);
            if (rendererType == null)
            {
                return null;
            }
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType, context);
            renderer.SetElement(element);
            return renderer;
        }

        private static Type FindRendererType(VisualElement element)
        {
            var registrations = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic)
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetCustomAttributes<ExportRendererAttribute>();
                    }
                    catch (Exception)
                    {
                        return Enumerable.Empty<ExportRendererAttribute>();
                    }
                })
                .ToList();
            var visual = EffectiveVisual(element);
            for (var type = element.GetType(); type != null && type != typeof(Element); type = type.BaseType)
            {
                var matches = registrations.Where(r => r.ElementType == type).ToList();
                if (matches.Count == 0)
                {
                    continue;
                }
                var chosen = matches.FirstOrDefault(r => r.Visuals != null && r.Visuals.Contains(visual))
                    ?? matches.FirstOrDefault(r => r.Visuals == null || r.Visuals.Contains(typeof(VisualMarker.DefaultVisual)))
                    ?? matches[0];
                return chosen.RendererType;
            }
            return null;
        }

        /// <summary>The element's visual, MatchParent taken from its parents.</summary>
        private static Type EffectiveVisual(VisualElement element)
        {
            for (var current = element; current != null; current = current.Parent as VisualElement)
            {
                if (current.Visual != null && current.Visual != VisualMarker.MatchParent)
                {
                    return current.Visual.GetType();
                }
            }
            return typeof(VisualMarker.DefaultVisual);
        }
    }
}
