/*
 * Reflection helpers that copy public property values between two objects of exactly the same
 * runtime type. CopyPropertyValues skips the properties that IsAccounted rejects by name.
 * CopyAllPropertyValues copies every property it finds. Both throw NullReferenceException for a
 * null source and ArgumentException for differing types, before any value is written.
 */
using System;
using System.Linq;
using System.Reflection;

namespace obdavio.webapi.shared.Utils
{
    public static class Extensions
    {
        public static void CopyPropertyValues(this object destination, object source)
        {
            if(source == null)
                throw new NullReferenceException("The source is undefined");

            if (destination.GetType() != source.GetType())
                throw new ArgumentException("Type mismatch");

            var destinationProperties = destination.GetType().GetProperties().ToList();

            foreach (var sourceProperty in 
                source.GetType().GetProperties().Where(sourceProperty => sourceProperty.IsAccounted()))
            {
                var targetedProperty =
                    destinationProperties.FirstOrDefault(
                        p =>
                            p.Name == sourceProperty.Name
                            && p.PropertyType == sourceProperty.PropertyType);

                // A source property with no destination match of the same name and type is passed
                // over rather than stopping the copy.
                if (targetedProperty == null) // Decided to ignore fields missing in the destination object
                    continue;

                // The value is assigned as read, so reference-typed properties end up pointing to
                // the same object in source and destination.
                targetedProperty.SetValue(destination, sourceProperty.GetValue(source));
            }
        }
        public static bool IsAccounted(this PropertyInfo property, string entityName = "")
        {
            // False for a null property or empty name. ThicknessId is dropped only when entityName
            // is ORTHOTICCONTROLOPTIONIMAGE, and OrthoticThicknessId only when it is
            // ORTHOTICPRODUCT.
            return
                !string.IsNullOrEmpty(property?.Name) &&
                property.Name != "ID" &&
                property.Name != "Row" &&
                property.Name != "QtyStatus" &&
                property.Name != "CRSColorDesc" &&
                property.Name != "TCSVISIBLE" &&
                (entityName != "ORTHOTICCONTROLOPTIONIMAGE" || property.Name != "ThicknessId") && 
                (entityName != "ORTHOTICPRODUCT" || property.Name != "OrthoticThicknessId");
        }


        public static void CopyAllPropertyValues(this object destination, object source)
        {
            if (source == null)
                throw new NullReferenceException("The source is undefined");

            if (destination.GetType() != source.GetType())
                throw new ArgumentException("Type mismatch");

            var destinationProperties = destination.GetType().GetProperties().ToList();

            // There is no IsAccounted filter and matching is by name only, so names such as ID are
            // copied too.
            foreach (var sourceProperty in source.GetType().GetProperties())
            {
                var targetedProperty =
                    destinationProperties.FirstOrDefault(
                        p => p.Name == sourceProperty.Name);

                if (targetedProperty == null) // Decided to ignore fields missing in the destination object
                    continue;

                targetedProperty.SetValue(destination, sourceProperty.GetValue(source));
            }
        }

    }

}
