using UnityEngine;

namespace PuzzleElements
{
    /// <summary>
    /// Builds point lists for drawing paths as line segments in pairs.
    /// </summary>
    public static class Vectors
    {
        /// <summary>
        /// Converts an array of transforms to an array of vectors with each element converted.
        /// Max size of resulting array is twice the size of the input array.
        /// However, in most cases this number will not be reached. 
        /// </summary>
        /// <param name="transforms">Array of transforms.</param>
        /// <param name="duplicateInner">Whether inner points get duplicated to prevent teleporting.</param>
        /// <param name="loop">Whether the list will contain the pre- and post last values to start/end.</param> 
        public static Vector3[] GetPositions(this Transform[] transforms, bool duplicateInner, bool loop)
        {
            // The max size of the resulting array is the 2x size of the input array.
            // In either case, the optimal size of the resulting array will be calculated.

            int arrayLength = GetLengthFor(transforms.Length, duplicateInner, loop);

            // An empty input returns an empty array; indexing transforms[0] below needs at least
            // one transform.
            Vector3[] returnArray = new Vector3[arrayLength];
            
            // If length is 0, we will not have any values to assign. So we can just return the empty array.
            if (arrayLength == 0)
            {
                return returnArray;
            }
            
            // The beginning will always start at the same point.
            returnArray[0] = transforms[0].position;
            
            // We start at 1 because we already assigned the first value.
            int returnIndex = 1;
            // We start with the second transform because we already assigned the first value.
            int transformIndex = 1;

            // The last two slots are filled after the loop, so the loop stops before them.
            while (returnIndex < arrayLength - 2)
            {
                // Assign the current transform to the return array
                returnArray[returnIndex] = transforms[transformIndex].position;
                returnIndex++;

                // If the inner points should be duplicated, assign the same value again.
                if (duplicateInner)
                {
                    returnArray[returnIndex] = transforms[transformIndex].position;
                    returnIndex++;
                }
                
                // Move one step.
                transformIndex++;
            }

            // Final assignment.
            
            // If we are looping, we assign the last two values.
            // In this case, we will assign the last value from the input array to the return array at position len -2
            // and close the path with the first value at position len -1.
            //
            // This means that the sequence is:
            // Len: 8 (arrays start at 0)
            // Original transforms: 0, 1, 2, 3
            // result-Array: 0, 1, 1, 2, 2, 3, 3, 0
            //         index:0, 1, 2, 3, 4, 5, 6, 7
            if (loop)
            {
                returnArray[arrayLength - 2] = transforms[^1].position;
                returnArray[arrayLength - 1] = transforms[0].position;
            }
            // Else we don't need the first and last but instead the preLast and last index of the input transform.
            // A single transform has no preLast, so it stays as the one point.
            else if (arrayLength > 1)
            {
                returnArray[arrayLength - 2] = transforms[^2].position;
                returnArray[arrayLength - 1] = transforms[^1].position;
            }

            return returnArray;
        }

        /// <summary>
        /// Length is n for plain input, 2n-2 with duplication, plus 2 with loop; for four
        /// transforms with both set it is 8.
        /// </summary>
        private static int GetLengthFor(int lengthOfOriginal, bool duplicateInner, bool loop)
        {
            // We won't use a variable for the input but rather use the parameter to define a variable actually holding the length.
            int arrayLength = lengthOfOriginal;

            // When the original length is 0, nothing is supposed to happen.
            // In that case we should return the length of 0.
            if (arrayLength == 0)
            {
                return arrayLength;
            }

            // When we should neither duplicate inner values nor close to end points, we will just return the same length.
            if (!duplicateInner && !loop)
            {
                return arrayLength;
            }

            // Duplicating everything will result in 2 times the size per index except for 2 (outer values).
            // Hence, after applying to all objects, we need to reverse this by subtracting 2.
            if (duplicateInner)
            {
                arrayLength = arrayLength * 2 - 2;
            }

            // Closing to the beginning will also duplicate (but also add) outer values.
            // We need to subtract the first and add it at the end, which results in +1-1 points per step. However, the outer points are duplicated once.
            // This results in +2 points in the array.
            // The same happens with the last point.
            // In total, we will add 2 points to the path.
            if (loop)
            {
                arrayLength += 2;
            }

            return arrayLength;
        }
    }
}
